// Stand-in for the TFS version control client: folders, branches and changesets, computed from
// the collection's XML file.
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace Microsoft.TeamFoundation.VersionControl.Client
{
    public class VersionControlServer
    {
        readonly XDocument document;
        readonly WorkItemStore workItemStore;

        internal VersionControlServer(XDocument document, WorkItemStore workItemStore)
        {
            this.document = document;
            this.workItemStore = workItemStore;
        }

        /// <summary>
        /// The changesets with a change at or below path, created between the two date specs,
        /// newest first.
        /// </summary>
        public IEnumerable QueryHistory(string path, VersionSpec version, int deletionId, RecursionType recursion, string user,
            VersionSpec versionFrom, VersionSpec versionTo, int maxCount, bool includeChanges, bool slotMode)
        {
            // In this stub, a versionFrom or versionTo that is null or is not a DateVersionSpec
            // throws. TFS also accepts null and changeset or other spec kinds here, and it honors
            // version, deletionId and user, which this stub ignores.
            DateTime from = ((DateVersionSpec)versionFrom).Date, to = ((DateVersionSpec)versionTo).Date;
            return this.document.Root.Elements("changeset")
                .Where(c => c.Elements("change").Any(change => Matches((string)change.Attribute("path"), path, recursion)))
                .Select(c => new Changeset
                {
                    ChangesetId = (int)c.Attribute("id"),
                    CreationDate = (DateTime)c.Attribute("date"),
                    Comment = (string)c.Attribute("comment"),
                    WorkItems = c.Elements("workItem").Select(w => this.workItemStore.GetWorkItem((int)w.Attribute("id"))).ToArray(),
                    Changes = includeChanges ? c.Elements("change").Select(change => new Change { Item = new Item { ServerItem = (string)change.Attribute("path") } }).ToArray() : new Change[0],
                })
                .Where(c => c.CreationDate >= from && c.CreationDate <= to)
                .OrderByDescending(c => c.CreationDate)
                .Take(maxCount)
                .ToList();
        }

        /// <summary>
        /// This stub ignores version and deletedState and always reads the current folder list,
        /// whereas TFS returns the items as they stood at the given version.
        /// </summary>
        public ItemSet GetItems(ItemSpec itemSpec, VersionSpec version, DeletedState deletedState, ItemType itemType, GetItemsOptions options)
        {
            return new ItemSet
            {
                Items = this.document.Root.Elements(itemType.ToString().ToLowerInvariant())
                    .Where(e => Matches((string)e.Attribute("path"), itemSpec.Item, itemSpec.RecursionType))
                    .Select(e => new Item
                    {
                        ServerItem = (string)e.Attribute("path"),
                        IsBranch = options.HasFlag(GetItemsOptions.IncludeBranchInfo) && (bool?)e.Attribute("branch") == true,
                    }).ToArray(),
            };
        }

        static bool Matches(string itemPath, string specPath, RecursionType recursion)
        {
            string basePath = specPath.TrimEnd('/');
            if (string.Equals(itemPath, basePath, StringComparison.OrdinalIgnoreCase))
                return true;
            if (recursion == RecursionType.None || !itemPath.StartsWith(basePath + "/", StringComparison.OrdinalIgnoreCase))
                return false;
            return recursion == RecursionType.Full || itemPath.IndexOf('/', basePath.Length + 1) < 0;
        }
    }

    public class VersionSpec
    {
        public static readonly VersionSpec Latest = new VersionSpec();

        /// <summary>
        /// Reads the date form "D2021-03-05T14:07".
        /// </summary>
        public static VersionSpec ParseSingleSpec(string versionSpec, string user)
        {
            // This stub reads only the date form and ignores user. Any other text, such as a
            // changeset spec "C5" that TFS parses into a ChangesetVersionSpec, is here handed to
            // DateTime.Parse without its first letter.
            return new DateVersionSpec { Date = DateTime.Parse(versionSpec.Substring(1), CultureInfo.InvariantCulture) };
        }
    }

    public class DateVersionSpec : VersionSpec
    {
        public DateTime Date { get; internal set; }
    }

    public class Changeset
    {
        public int ChangesetId { get; internal set; }

        public DateTime CreationDate { get; internal set; }

        public string Comment { get; internal set; }

        public WorkItem[] WorkItems { get; internal set; }

        public Change[] Changes { get; internal set; }
    }

    public class Change
    {
        public Item Item { get; internal set; }
    }

    public class ItemSet
    {
        public Item[] Items { get; internal set; }
    }

    public class Item
    {
        public string ServerItem { get; internal set; }

        public bool IsBranch { get; internal set; }
    }

    public class ItemSpec
    {
        public ItemSpec(string item, RecursionType recursionType)
        {
            this.Item = item;
            this.RecursionType = recursionType;
        }

        public string Item { get; }

        public RecursionType RecursionType { get; }
    }

    public enum RecursionType { None, OneLevel, Full }

    public enum DeletedState { NonDeleted }

    public enum ItemType { Folder }

    [Flags]
    public enum GetItemsOptions { Unsorted = 1, IncludeBranchInfo = 2 }
}
