/*
 * Holds the chosen team project collection and project, and answers queries against them:
 * changesets in a date range, folders for a lazy tree, and work item type names.
 * ChooseNewTeamProjectCollection must run first, because every query reads CurrentCollection or
 * CurrentProject. Choosing a project also looks up the matching work item project, which
 * GetWorkItemTypes reads afterwards. Both properties raise change notifications through VmBase.
 */
using System;
using Microsoft.TeamFoundation.Client;
using Microsoft.TeamFoundation.Server;
using Microsoft.TeamFoundation.VersionControl.Client;
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using System.Collections.Generic;
using System.Linq;

namespace SearchForWorkitemsChanges
{
    class TeamExplorerCacheInfoProvider : VmBase<TeamExplorerCacheInfoProvider>, ITfsInfoProvider
    {
        public void ChooseNewTeamProjectCollection()
        {
            using (var teamProjectPicker = new TeamProjectPicker(TeamProjectPickerMode.SingleProject, false))
            {
                // On OK the collection is set before the project, because the CurrentProject
                // setter asks CurrentCollection for its work item store.
                if (teamProjectPicker.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    Console.WriteLine("Selected Team Project Collection Uri: " + teamProjectPicker.SelectedTeamProjectCollection.Uri);
                    Console.WriteLine("Selected Projects:");
                    this.CurrentCollection = teamProjectPicker.SelectedTeamProjectCollection;
                    // Each selected project overwrites the previous one, so the last one in the
                    // list is kept.
                    foreach (ProjectInfo selectedProject in teamProjectPicker.SelectedProjects)
                    {
                        this.CurrentProject = selectedProject;
                    }
                }
                else
                {
                    // Cancel clears both; the project is cleared first, and a null project skips
                    // the store lookup.
                    this.CurrentProject = null;
                    this.CurrentCollection = null;
                }
            }
        }

        public ProjectInfo CurrentProject
        {
            get
            {
                return _currentProject;
            }
            private set
            {
                _currentProject = value;
                this.NotifyPropertyChanged(p => p.CurrentProject);
                // Keeps the cached work item project in step with CurrentProject; null when there is
                // no project or no name matches.
                _currentWorkItemProject = null;
                if (_currentProject != null)
                {
                    WorkItemStore workItemStore = CurrentCollection.GetService<WorkItemStore>();
                    // Projects are matched by name, because the picker's ProjectInfo and the work
                    // item Project are different types.
                    foreach (Project project in workItemStore.Projects)
                    {
                        if (project.Name == CurrentProject.Name)
                        {
                            _currentWorkItemProject = project;
                            break;
                        }
                    }
                }
            }
        }

        public TfsTeamProjectCollection CurrentCollection
        {
            get
            {
                return _currentTeamCollection;
            }
            private set
            {
                _currentTeamCollection = value;
                NotifyPropertyChanged(p => p.CurrentCollection);
            }
        }

        public IEnumerable<Changeset> GetChangeSets(DateTime from, DateTime to, string basePath = null)
        {

            // Without a base path the whole project is searched; for a project named Name the path
            // is $/Name/.
            string currentBaseItemPath = string.IsNullOrEmpty(basePath) ? String.Format(@"$/{0}/", CurrentProject.Name):basePath;
            VersionControlServer versionControlServer = CurrentCollection.GetService<VersionControlServer>();

            // Searches with full recursion below the path, for any user, with no count limit and
            // with changes included. The end is moved one day later, so a 'to' value at midnight
            // still covers changes made during that day. ToList runs the query now rather than on
            // each enumeration.
            return versionControlServer.QueryHistory(
                currentBaseItemPath, 
                VersionSpec.Latest, 
                0,
                RecursionType.Full, 
                null,
                from.ConvertToVersionSpec(),
                to.AddDays(1).ConvertToVersionSpec(),
                Int32.MaxValue,
                true,
                false).Cast<Changeset>().ToList();
        }

        public IEnumerable<Item> GetFolders(string basePath = null)
        {
            VersionControlServer versionControlServer = CurrentCollection.GetService<VersionControlServer>();

            string currentBaseItemPath;
            RecursionType recursionType;
            Func<Item, bool> IsBasePath;
            // Without a base path, only the project's root folder is returned (no recursion). With
            // a base path, its direct child folders are returned, and IsBasePath drops the base
            // itself because a one-level query returns it too.
            if (string.IsNullOrEmpty(basePath))
            {
                currentBaseItemPath = String.Format(@"$/{0}", CurrentProject.Name);
                recursionType = RecursionType.None;
                IsBasePath = (i) => false;
            }
            else
            {
                currentBaseItemPath = basePath;
                recursionType = RecursionType.OneLevel;
                IsBasePath = (i) => i.ServerItem == basePath;
            }

            // IncludeBranchInfo fills in Item.IsBranch, which TfsItemLazyLoader.Create uses to
            // choose between branch and folder nodes.
            return versionControlServer.GetItems(new ItemSpec(currentBaseItemPath, recursionType),
                                                        VersionSpec.Latest,
                                                        DeletedState.NonDeleted, ItemType.Folder,
                                                        GetItemsOptions.Unsorted | GetItemsOptions.IncludeBranchInfo).Items.Where(i => !IsBasePath(i)).ToList();
        }

        /// <summary>
        /// This is an iterator: nothing runs until it is enumerated, and it yields no names when no
        /// work item project matched the current project.
        /// </summary>
        public IEnumerable<string> GetWorkItemTypes()
        {
            if (_currentWorkItemProject != null)
            {
                foreach (WorkItemType workItemType in _currentWorkItemProject.WorkItemTypes)
                {
                    yield return workItemType.Name;
                }
            }
        }
        private Project _currentWorkItemProject;
        private ProjectInfo _currentProject;
        private TfsTeamProjectCollection _currentTeamCollection;
    }
}
