/*
 * Lazily builds a single Unity container from the application configuration's unity section,
 * loading the container named ExternalActions. All IExternalAction registrations are resolved from
 * that container.
 */
using SearchForWorkitemsChanges.ExternalActions;
using System.Collections.Generic;
using System.Configuration;
using Unity;
using Microsoft.Practices.Unity.Configuration;
namespace SearchForWorkitemsChanges
{
    static class ObjectResolver
    {
        static readonly object locker = new object();
        static IUnityContainer container;

        static IUnityContainer CurrentContainer
        {
            get
            {
                // Double-checked lock: the outer test skips locking once the container exists, and
                // the inner test keeps two racing threads from both loading the configuration.
                if (container == null)
                    lock (locker)
                        if (container == null)
                        {
                            InitializeContainer();
                        }
                return container;
            }
        }

        static void InitializeContainer()
        {
            var unityContainer = new UnityContainer();
            var unitySection = (UnityConfigurationSection)ConfigurationManager.GetSection("unity");
            unityContainer.LoadConfiguration(unitySection, "ExternalActions");
            // The container is published only after its configuration loads, so another thread
            // never sees a half-filled container.
            container = unityContainer;
        }

        public static IEnumerable<IExternalAction> ExternalActionsResolveAll() => CurrentContainer.ResolveAll<IExternalAction>();
    }
}
