/*
 * Drives the page that administers board configurations, bound to the view model it is given.
 * Cancel and Accept both just navigate back. Edit opens a modal BoardConfigurationView for the
 * selected configuration, with one ProxyEF passed to all three repositories. An
 * ArgumentNullException from that path is logged and shown through the view model's error
 * properties, and the selection is refreshed afterwards either way.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using DORRIVIO.ConfigurationTool.Domain.Repositories;
using DORRIVIO.ConfigurationTool.Domain.Serialization;
using DORRIVIO.ConfigurationTool.Infrastructure.Loggers;
using DORRIVIO.ConfigurationTool.UI.ViewModels;

namespace DORRIVIO.ConfigurationTool.UI.Views
{
    /// <summary>
    ///     Interaction logic for BoardConfigurationAdminView.xaml
    /// </summary>
    public partial class BoardConfigurationAdminView : Page
    {
        /// <summary>
        /// Kept so the edit handler can read the selection and report errors; it is the same object
        /// as DataContext.
        /// </summary>
        private readonly BoardConfigurationAdminViewModel boardConfigurationAdminViewModel;

        public BoardConfigurationAdminView(BoardConfigurationAdminViewModel viewModel)
        {
            InitializeComponent();
            boardConfigurationAdminViewModel = viewModel;
            DataContext = viewModel;
        }

        private void CancelClick(Object sender, RoutedEventArgs e)
        {
            NavigationService.GoBack();
        }

        private void AcceptClick(Object sender, RoutedEventArgs e)
        {
            NavigationService.GoBack();
        }

        private void EditBoardConfigurationClick(Object sender, RoutedEventArgs e)
        {
            ProxyEF proxyEF = new ProxyEF();
            try
            {
                BoardConfigurationViewModel viewModel = new BoardConfigurationViewModel(boardConfigurationAdminViewModel.SelectedBoardConfiguration,
                                                             new BoardConfigurationRepository(proxyEF),
                                                             new ControllerRepository(proxyEF),
                                                             new TerminalRepository(proxyEF));
                BoardConfigurationView editBoardConfiguration = new BoardConfigurationView(viewModel);
                // ShowDialog blocks until the editor closes, so the refresh in finally runs after
                // editing ends.
                editBoardConfiguration.ShowDialog();
            }
            catch (ArgumentNullException ex)
            {
                // The log entry names this class and method, followed by the exception.
                Logger.LogException(string.Format("{0}.{1} was called",
                   MethodInfo.GetCurrentMethod().DeclaringType.FullName,
                   MethodInfo.GetCurrentMethod().Name),
                   ex);

                boardConfigurationAdminViewModel.IsErrorVisible = true;
                boardConfigurationAdminViewModel.ErrorMessage = ex.Message;
            }
            finally
            {
                // Runs after success and after a caught error alike; other exception types pass
                // through here before propagating.
                boardConfigurationAdminViewModel.RefreshSelectedBoardConfiguration();
            }
        }
    }
}
