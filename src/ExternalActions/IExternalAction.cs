using Microsoft.TeamFoundation.WorkItemTracking.Client;
using System.Collections.Generic;

namespace SearchForWorkitemsChanges.ExternalActions
{
    /// <summary>
    /// An action registered in the "ExternalActions" container of the config's "unity" section,
    /// run on the work items that a search found.
    /// </summary>
    public interface IExternalAction
    {
        string Name { get; }

        void Execute(IEnumerable<WorkItem> workItems);
    }
}
