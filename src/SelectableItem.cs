/*
 * Wraps any item with a selection flag and announces each change of that flag through VmBase, so
 * bound views see every selection change.
 */
namespace SearchForWorkitemsChanges
{
    class SelectableItem<T> : VmBase<SelectableItem<T>>
    {
        public SelectableItem(T item)
        {
            this.Item = item;
        }

        bool isSelected;
        public bool IsSelected
        {
            get
            {
                return this.isSelected;
            }
            set
            {
                this.isSelected = value;
                this.NotifyPropertyChanged(p => p.IsSelected);
            }
        }

        public T Item { get; set; }
    }
}
