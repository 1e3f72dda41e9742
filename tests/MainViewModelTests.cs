/*
 * Drives MainViewModel end to end against the sample collection. The Search helper points the
 * picker at Fabrikam, runs the choose command, selects the first branch under the root, sets a
 * two-day range, checks the given types and runs the search command. The tests then check which
 * work items come back and that an action registered in the config receives exactly that list.
 */
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using SearchForWorkitemsChanges.ExternalActions;
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace SearchForWorkitemsChanges.Tests
{
    /// <summary>
    /// Registered in the test project's App.config; keeps the work items that it was run on.
    /// </summary>
    public class RecordingAction : IExternalAction
    {
        public string Name => "Record";

        public IEnumerable<WorkItem> WorkItems { get; private set; }

        public void Execute(IEnumerable<WorkItem> workItems) => this.WorkItems = workItems;
    }

    public class MainViewModelTests
    {
        /// <summary>
        /// Chooses the sample project, selects the Main branch and searches 2 to 3 March for the
        /// given types.
        /// </summary>
        static MainViewModel Search(params string[] types)
        {
            TeamExplorerCacheInfoProviderTests.UseSample("Fabrikam");
            var provider = new TeamExplorerCacheInfoProvider();
            var viewModel = new MainViewModel(provider);
            viewModel.ChooseProjectCommand.Execute(null);
            // Single requires the chosen project's folders to yield the root node alone.
            var root = viewModel.Folders.Single().MySelf;
            // The node is built directly for the first branch child of the root, which is Main in
            // the sample.
            viewModel.SelectedFolder = TfsItemLazyLoader.Create(provider, provider.GetFolders(root.ServerItem).First(i => i.IsBranch), root);
            viewModel.From = new DateTime(2026, 3, 2);
            // To is midnight of 3 March, so the range ends at the start of that day.
            viewModel.To = new DateTime(2026, 3, 3);
            foreach (var type in viewModel.WorkItemTypes.Where(t => types.Contains(t.Item)))
                type.IsSelected = true;
            viewModel.SearchCommand.Execute(null);
            return viewModel;
        }

        [Fact]
        public void SearchListsEachWorkItemOfTheCheckedTypesChangedUnderTheFolderInTheRange()
        {
            // The ids are sorted so that the check does not depend on the order in which the
            // changesets come back. With no type checked, the search finds nothing.
            Assert.Equal(new[] { 1, 3 }, Search("Bug").WorkItems.Select(w => w.Id).OrderBy(id => id));
            Assert.Empty(Search().WorkItems);
        }

        [Fact]
        public void ExternalActionRunsOnTheWorkItemsFound()
        {
            var viewModel = Search("Bug");
            // Single also proves that the config registers exactly one external action.
            var action = (RecordingAction)viewModel.ExternalActions.Single();
            viewModel.RunExternalActionCommand.Execute(action);
            // Assert.Same checks that the action got the view model's own list, not a copy.
            Assert.Same(viewModel.WorkItems, action.WorkItems);
        }
    }
}
