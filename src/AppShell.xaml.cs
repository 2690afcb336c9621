/*
 * Shell subclass whose constructor only loads its XAML-defined layout.
 */
namespace ObjectionApp
{
    public partial class AppShell : Shell
    {
        public AppShell()
        {
            InitializeComponent();
        }
    }
}
