/*
 * Backs the main window. ChooseProject has the provider pick a project collection, then replaces
 * Folders with one lazy tree node per folder that GetFolders returns and WorkItemTypes with one
 * selectable entry per type. Search reads the checked types, the From and To dates and the
 * selected folder's server path, and fills WorkItems from the changesets the provider returns.
 * External actions are resolved once, at construction, and run on whatever WorkItems holds when
 * the command fires, so they see results only after a project is chosen and a search is run.
 * Folders, WorkItemTypes and WorkItems raise change notifications when replaced; SelectedFolder,
 * From and To do not.
 */
using Microsoft.TeamFoundation.VersionControl.Client;
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using SearchForWorkitemsChanges.ExternalActions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SearchForWorkitemsChanges
{
    /// <summary>
    /// The main window's view model: chooses the project, holds its folder tree and work item
    /// types, searches the work items changed under a folder and runs external actions on them.
    /// </summary>
    class MainViewModel : VmBase<MainViewModel>
    {
        public MainViewModel(ITfsInfoProvider tfsInfoProvider)
        {
            this.TfsInfoProvider = tfsInfoProvider;
            // Both dates start at midnight today, and they are passed to GetChangeSets unchanged.
            this.From = this.To = DateTime.Today;
            this.ChooseProjectCommand = new RelayCommand(p => this.ChooseProject());
            this.SearchCommand = new RelayCommand(p => this.Search());
            // The command parameter must be an IExternalAction. The action receives the list
            // object that WorkItems holds at that moment, not a copy.
            this.RunExternalActionCommand = new RelayCommand(p => ((IExternalAction)p).Execute(this.WorkItems));
            // ToList resolves the actions once, so every enumeration by the view sees the same
            // instances.
            this.ExternalActions = ObjectResolver.ExternalActionsResolveAll().ToList();
        }

        public ITfsInfoProvider TfsInfoProvider { get; }

        public RelayCommand ChooseProjectCommand { get; }

        public RelayCommand SearchCommand { get; }

        public RelayCommand RunExternalActionCommand { get; }

        public IEnumerable<IExternalAction> ExternalActions { get; }

        public TfsItemLazyLoader SelectedFolder { get; set; }

        public DateTime From { get; set; }

        public DateTime To { get; set; }

        /// <summary>
        /// Starts as an empty array, so bindings find an empty list before any project is chosen.
        /// </summary>
        IEnumerable<TfsItemLazyLoader> folders = new TfsItemLazyLoader[0];
        public IEnumerable<TfsItemLazyLoader> Folders
        {
            get { return this.folders; }
            private set
            {
                this.folders = value;
                this.NotifyPropertyChanged(p => p.Folders);
            }
        }

        IEnumerable<SelectableItem<string>> workItemTypes = new SelectableItem<string>[0];
        public IEnumerable<SelectableItem<string>> WorkItemTypes
        {
            get { return this.workItemTypes; }
            private set
            {
                this.workItemTypes = value;
                this.NotifyPropertyChanged(p => p.WorkItemTypes);
            }
        }

        IEnumerable<WorkItem> workItems = new WorkItem[0];
        public IEnumerable<WorkItem> WorkItems
        {
            get { return this.workItems; }
            private set
            {
                this.workItems = value;
                this.NotifyPropertyChanged(p => p.WorkItems);
            }
        }

        void ChooseProject()
        {
            this.TfsInfoProvider.ChooseNewTeamProjectCollection();
            // GetFolders needs a project; the types come out empty without one.
            this.Folders = (this.TfsInfoProvider.CurrentProject == null ? new Item[0] : this.TfsInfoProvider.GetFolders())
                .Select(i => TfsItemLazyLoader.Create(this.TfsInfoProvider, i)).ToList();
            // Fresh entries replace the old ones, so checks made on the old entries are not
            // carried over to the new project.
            this.WorkItemTypes = this.TfsInfoProvider.GetWorkItemTypes().Select(t => new SelectableItem<string>(t)).ToList();
        }

        void Search()
        {
            // The checked types are read once, before the query. With none checked, the Where
            // keeps nothing and WorkItems becomes empty. A null SelectedFolder passes a null path,
            // which is the same as GetChangeSets' default. For example, changesets linking items
            // 1, 3 and 1 become the list 1, 3, with the first occurrence of each id kept.
            var checkedTypes = this.WorkItemTypes.Where(t => t.IsSelected).Select(t => t.Item).ToList();
            // Several changesets may link the same work item, which is listed once.
            this.WorkItems = this.TfsInfoProvider.GetChangeSets(this.From, this.To, this.SelectedFolder?.MySelf.ServerItem)
                .SelectMany(c => c.WorkItems)
                .Where(w => checkedTypes.Contains(w.Type.Name))
                .GroupBy(w => w.Id)
                .Select(g => g.First())
                .ToList();
        }
    }
}
