/*
 * Top-level navigation window that hosts the pages; its constructor only loads the layout defined
 * in markup.
 */
using System.Windows.Navigation;
using DORRIVIO.ConfigurationTool.Infrastructure.Loggers;

namespace DORRIVIO.ConfigurationTool.UI.Views
{
    /// <summary>
    /// Interaction logic for MainNavigationView.xaml
    /// </summary>
    public partial class MainNavigationView : NavigationWindow
    {
        public MainNavigationView()
        {
            InitializeComponent();
        }
    }
}
