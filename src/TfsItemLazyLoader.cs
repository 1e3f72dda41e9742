/*
 * Node of a lazily loaded source control folder tree. The first time Children is read, the node
 * fetches its children from ITfsInfoProvider.GetFolders on a pool thread. The children are then
 * added on the UI thread to a bound ObservableCollection. Subclasses only mark whether a node is a
 * branch or a plain folder.
 */
using Microsoft.TeamFoundation.VersionControl.Client;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using System.Windows;

namespace SearchForWorkitemsChanges
{
    abstract class TfsItemLazyLoader
    {
        public TfsItemLazyLoader(ITfsInfoProvider tfsInfoProvider, Item source, Item parent = null)
        {
            this.mySelf = source;
            this.currentChildren = new ObservableCollection<TfsItemLazyLoader>();
            this.areChildrenLoaded = false;
            this.tfsInfoProvider = tfsInfoProvider;
            if (parent == null)
                this.Name = source.ServerItem;
            else
            {
                // Child names are relative to the parent: parent $/P and child $/P/Main give
                // /Main.
                this.Name = source.ServerItem.Replace(parent.ServerItem, "");
            }
        }


        bool areChildrenLoaded;
        readonly ObservableCollection<TfsItemLazyLoader> currentChildren;
        readonly Item mySelf;
        readonly ITfsInfoProvider tfsInfoProvider;
        

        public Item MySelf
        {
            get { return this.mySelf; }
        }

        public string Name
        {
            get;
            private set;
        }

        public IEnumerable<TfsItemLazyLoader> Children
        {
            get
            {
                // The first read returns the still-empty collection at once; the collection fills
                // later and its change events update the view. The lock and the second test stop
                // two readers from both starting a load.
                if (!this.areChildrenLoaded)
                {
                    lock (currentChildren)
                    {
                        if (!this.areChildrenLoaded)
                        {
                            LoadChildren();
                        }
                    }
                }
                return currentChildren;
            }

        }

        void LoadChildren()
        {
            // The flag is set before queuing, so later reads do not start another load while this
            // one runs.
            areChildrenLoaded = true;
            ThreadPool.QueueUserWorkItem(delegate
            {
                // Changes go through the dispatcher because a collection bound in WPF must be
                // changed on the UI thread. Clearing first drops anything left over from an
                // earlier failed load.
                Application.Current.Dispatcher.Invoke(new Action(() => currentChildren.Clear()));

                  try
                  {
                      foreach (var childItem in tfsInfoProvider.GetFolders(mySelf.ServerItem))
                      {
                          Application.Current.Dispatcher.Invoke(new Action(() => currentChildren.Add(Create(tfsInfoProvider, childItem, this.mySelf))));
                      }
                  }
                  catch (Exception)
                  {
                      // A failed query must not end the program; the node is left unloaded so the
                      // next read of Children tries again.
                      areChildrenLoaded = false;
                  }
              });
        }

        /// <summary>
        /// The node for an item: the concrete subclass decides which template
        /// BranchOrFolderTemplateSelector applies.
        /// </summary>
        public static TfsItemLazyLoader Create(ITfsInfoProvider tfsInfoProvider, Item source, Item parent = null)
        {
            if (source.IsBranch)
            {
                return new BranchLazyLoader(tfsInfoProvider, source, parent);
            }
            return new FolderLazyLoader(tfsInfoProvider, source, parent);
        }
    }

    /// <summary>
    /// Empty subclass used as a type marker: BranchOrFolderTemplateSelector tests for it to pick
    /// the branch template.
    /// </summary>
    class BranchLazyLoader : TfsItemLazyLoader
    {
        public BranchLazyLoader(ITfsInfoProvider tfsInfoProvider, Item source, Item parent = null) : base(tfsInfoProvider, source, parent)
        {

        }

    }

    class FolderLazyLoader : TfsItemLazyLoader
    {
        public FolderLazyLoader(ITfsInfoProvider tfsInfoProvider, Item source, Item parent = null) : base(tfsInfoProvider, source, parent)
        {

        }
    }

}
