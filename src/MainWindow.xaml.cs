/*
 * Creates the window with a MainViewModel over a TeamExplorerCacheInfoProvider as its data
 * context. It copies each newly selected node into SelectedFolder, which the cast requires to be a
 * TfsItemLazyLoader.
 */
using System.Windows;

namespace SearchForWorkitemsChanges
{
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            this.InitializeComponent();
            this.DataContext = new MainViewModel(new TeamExplorerCacheInfoProvider());
        }

        void OnSelectedFolderChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            ((MainViewModel)this.DataContext).SelectedFolder = (TfsItemLazyLoader)e.NewValue;
        }
    }
}
