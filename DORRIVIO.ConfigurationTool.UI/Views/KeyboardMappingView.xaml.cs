using System.Windows;
using DORRIVIO.ConfigurationTool.UI.ViewModels;

namespace DORRIVIO.ConfigurationTool.UI.Views
{
    /// <summary>
    /// Keyboard window: pick a key, then the keypad position it goes to.
    /// </summary>
    public partial class KeyboardMappingView : Window
    {
        public KeyboardMappingView(KeyboardMappingViewModel viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
        }
    }
}
