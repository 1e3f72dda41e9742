// Stand-in for Unity's XML configuration package, which no registry serves: reads the
// <container name="..."><register type="..." mapTo="..." name="..."/></container> elements of the
// "unity" section and registers them in the real Unity container.
using System;
using System.Configuration;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Unity;

namespace Microsoft.Practices.Unity.Configuration
{
    public class UnityConfigurationSection : ConfigurationSection
    {
        internal XElement Element { get; private set; }

        protected override void DeserializeSection(XmlReader reader)
        {
            this.Element = XElement.Load(reader);
        }
    }

    public static class UnityContainerExtensions
    {
        /// <summary>
        /// Registers each "register" of the named container, types given by assembly-qualified
        /// name; a register without mapTo maps the type to itself.
        /// </summary>
        public static IUnityContainer LoadConfiguration(this IUnityContainer container, UnityConfigurationSection section, string containerName)
        {
            var registers = section.Element.Elements()
                .Where(c => c.Name.LocalName == "container" && (string)c.Attribute("name") == containerName)
                .Elements().Where(r => r.Name.LocalName == "register");
            foreach (var register in registers)
            {
                var from = Type.GetType((string)register.Attribute("type"), true);
                var to = Type.GetType((string)register.Attribute("mapTo") ?? (string)register.Attribute("type"), true);
                container.RegisterType(from, to, (string)register.Attribute("name"));
            }
            return container;
        }
    }
}
