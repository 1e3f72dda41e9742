using Microsoft.TeamFoundation.Server;
using Microsoft.TeamFoundation.VersionControl.Client;
using System;
using System.Collections.Generic;

namespace SearchForWorkitemsChanges
{
    /// <summary>
    /// What the window and the tree nodes ask of TFS: the chosen project, its folders, work item
    /// types and changesets.
    /// </summary>
    interface ITfsInfoProvider
    {
        void ChooseNewTeamProjectCollection();

        ProjectInfo CurrentProject { get; }

        IEnumerable<Changeset> GetChangeSets(DateTime from, DateTime to, string basePath = null);

        IEnumerable<Item> GetFolders(string basePath = null);

        IEnumerable<string> GetWorkItemTypes();
    }
}
