/*
 * Chooses the tree template for each node of the source control folder tree: branch nodes get the
 * branch template and every other item gets the folder template. Assigning either template also
 * makes this selector that template's ItemTemplateSelector, so children at every depth are chosen
 * the same way.
 */
using System.Windows;
using System.Windows.Controls;

namespace SearchForWorkitemsChanges
{
    public class BranchOrFolderTemplateSelector : DataTemplateSelector
    {
        private HierarchicalDataTemplate _folderDataTemplate;
        private HierarchicalDataTemplate _branchDataTemplate;

        public HierarchicalDataTemplate FolderDataTemplate
        {
            get { return _folderDataTemplate; }
            set
            {
                _folderDataTemplate = value;

                // Null is accepted, and only a real template is linked back to this selector.
                if (_folderDataTemplate != null)
                {
                    _folderDataTemplate.ItemTemplateSelector = this;
                }
            }
        }

        public HierarchicalDataTemplate BranchDataTemplate
        {
            get { return _branchDataTemplate; }
            set
            {
                _branchDataTemplate = value;

                if (_branchDataTemplate != null)
                {
                    _branchDataTemplate.ItemTemplateSelector = this;
                }
            }
        }


        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Only the node's type is tested, so a null item or any other object falls through to
            // the folder template.
            if (item is BranchLazyLoader)
            {
                return this.BranchDataTemplate;
            }
            return this.FolderDataTemplate;
        }
    }
}
