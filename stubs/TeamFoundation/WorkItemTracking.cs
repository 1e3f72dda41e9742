// Stand-in for the TFS work item tracking client: projects, their work item types and work items,
// read from the collection's XML file.
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Microsoft.TeamFoundation.WorkItemTracking.Client
{
    public class WorkItemStore
    {
        internal WorkItemStore(XDocument document)
        {
            this.Projects = document.Root.Elements("project").Select(p => new Project(p)).ToList();
        }

        public List<Project> Projects { get; }

        /// <summary>
        /// In this stub, an id that no project holds makes Single throw InvalidOperationException.
        /// TFS throws DeniedOrNotExistException instead.
        /// </summary>
        internal WorkItem GetWorkItem(int id) => this.Projects.SelectMany(p => p.WorkItems).Single(w => w.Id == id);
    }

    public class Project
    {
        internal Project(XElement element)
        {
            this.Name = (string)element.Attribute("name");
            this.WorkItemTypes = element.Elements("workItemType").Select(t => new WorkItemType { Name = (string)t.Attribute("name") }).ToList();
            this.WorkItems = element.Elements("workItem").Select(w => new WorkItem
            {
                Id = (int)w.Attribute("id"),
                Title = (string)w.Attribute("title"),
                Type = this.WorkItemTypes.Single(t => t.Name == (string)w.Attribute("type")),
            }).ToList();
        }

        public string Name { get; }

        public List<WorkItemType> WorkItemTypes { get; }

        internal List<WorkItem> WorkItems { get; }
    }

    public class WorkItemType
    {
        public string Name { get; internal set; }
    }

    public class WorkItem
    {
        public int Id { get; internal set; }

        public string Title { get; internal set; }

        public WorkItemType Type { get; internal set; }
    }
}
