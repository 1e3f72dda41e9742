using System.Windows;

namespace SearchForWorkitemsChanges
{
    public partial class App : Application
    {
    }
}
