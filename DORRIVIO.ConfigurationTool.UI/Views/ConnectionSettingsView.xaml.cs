/*
 * Shows the connection settings page for the given view model. It navigates back when the view
 * model raises CancelView or when the save button is clicked.
 */
using System.Windows;
using System.Windows.Controls;
using DORRIVIO.ConfigurationTool.UI.ViewModels;

namespace DORRIVIO.ConfigurationTool.UI.Views
{
    /// <summary>
    /// Interaction logic for ConnectionSettingsView.xaml
    /// </summary>
    public partial class ConnectionSettingsView : Page
    {
        private readonly ConnectionSettingsPageViewModel viewModel;

        public ConnectionSettingsView(ConnectionSettingsPageViewModel viewModel)
        {
            InitializeComponent();
            this.viewModel = viewModel;
            DataContext = viewModel;
            this.viewModel.CancelView += ViewModelCancelView;
        }

        private void ViewModelCancelView(object sender, System.EventArgs e)
        {
            NavigationService.GoBack();
        }

        private void ComboBoxPort_LostFocus(object sender, RoutedEventArgs e)
        {
            // When focus leaves the port box, spaces are removed and the text is upper-cased, so "
            // com 3" becomes "COM3".
            comboBoxPort.Text = comboBoxPort.Text.Replace(" ", string.Empty);
            comboBoxPort.Text = comboBoxPort.Text.ToUpper();
        }

        private void SaveCommSerialClick(object sender, RoutedEventArgs e)
        {
            // Only navigates back; nothing is saved in this handler.
            NavigationService.GoBack();
        }
    }
}
