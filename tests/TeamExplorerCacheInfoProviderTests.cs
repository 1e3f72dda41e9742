/*
 * Tests TeamExplorerCacheInfoProvider against the collection.xml beside the test assembly,
 * choosing a project through the environment variables that the picker reads. The tests cover
 * three things. Choosing a project sets the project, collection and work item types, and a
 * cancelled choice clears them. Folders come first as the root alone, then as its direct children
 * with branch flags. Converting a date to a version spec truncates the seconds.
 */
using Microsoft.TeamFoundation.VersionControl.Client;
using System;
using System.IO;
using System.Linq;
using Xunit;

// The tests set TFS_COLLECTION and TFS_PROJECT, which the picker reads: they must not overlap.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SearchForWorkitemsChanges.Tests
{
    public class TeamExplorerCacheInfoProviderTests
    {
        /// <summary>
        /// Points the picker at the sample collection and the given project.
        /// </summary>
        internal static void UseSample(string project)
        {
            // The sample file is found through the test assembly's base directory, so the tests do
            // not depend on the working directory.
            Environment.SetEnvironmentVariable("TFS_COLLECTION", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "collection.xml"));
            Environment.SetEnvironmentVariable("TFS_PROJECT", project);
        }

        static TeamExplorerCacheInfoProvider Choose(TeamExplorerCacheInfoProvider provider, string project)
        {
            UseSample(project);
            // Returns the same provider, so one provider can be chosen on again, as the first test
            // does.
            provider.ChooseNewTeamProjectCollection();
            return provider;
        }

        [Fact]
        public void ChoosingSetsTheProjectAndItsTypesAndCancellingClearsThem()
        {
            var provider = Choose(new TeamExplorerCacheInfoProvider(), "Fabrikam");
            Assert.Equal("Fabrikam", provider.CurrentProject.Name);
            Assert.NotNull(provider.CurrentCollection);
            Assert.Equal(new[] { "Bug", "Task", "User Story" }, provider.GetWorkItemTypes());

            // Setting TFS_PROJECT to null removes the variable. No project then matches, the
            // picker answers Cancel, and the provider must drop the earlier choice.
            Choose(provider, null);
            Assert.Null(provider.CurrentProject);
            Assert.Null(provider.CurrentCollection);
            Assert.Empty(provider.GetWorkItemTypes());
        }

        [Fact]
        public void FoldersAreTheRootAloneThenTheDirectChildrenWithBranchesMarked()
        {
            var provider = Choose(new TeamExplorerCacheInfoProvider(), "Fabrikam");
            // Without a base path, only the project's root folder is returned.
            Assert.Equal("$/Fabrikam", provider.GetFolders().Single().ServerItem);

            var children = provider.GetFolders("$/Fabrikam");
            // Main comes before Docs, in the order the sample lists them, and only Main is marked
            // as a branch.
            Assert.Equal(new[] { "$/Fabrikam/Main", "$/Fabrikam/Docs" }, children.Select(i => i.ServerItem));
            Assert.Equal(new[] { true, false }, children.Select(i => i.IsBranch));
        }

        [Fact]
        public void ConvertToVersionSpecDropsTheSeconds()
        {
            // For example, 14:07:42 becomes 14:07:00, so a range ending within a minute keeps that
            // whole minute out.
            var spec = (DateVersionSpec)new DateTime(2021, 3, 5, 14, 7, 42).ConvertToVersionSpec();
            Assert.Equal(new DateTime(2021, 3, 5, 14, 7, 0), spec.Date);
        }
    }
}
