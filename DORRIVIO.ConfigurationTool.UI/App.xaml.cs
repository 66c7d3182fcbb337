/*
 * On startup this sets up logging, then checks for the dongle key and quits with an error message
 * if it is missing. Otherwise it builds the main view model and shows the main view in a
 * navigation window. The two repositories each get their own ProxyEF, so each works through its
 * own object context. On exit it disposes the view model and then shuts the logger down.
 */
using System.Windows;
using DORRIVIO.ConfigurationTool.Domain.Protocols;
using DORRIVIO.ConfigurationTool.Domain.Repositories;
using DORRIVIO.ConfigurationTool.Domain.Serialization;
using DORRIVIO.ConfigurationTool.Infrastructure.Key;
using DORRIVIO.ConfigurationTool.Infrastructure.Loggers;
using DORRIVIO.ConfigurationTool.UI.ViewModels;
using DORRIVIO.ConfigurationTool.UI.Views;

namespace DORRIVIO.ConfigurationTool.UI
{
    /// <summary>
    /// The program's start: the logger, the dongle check, then the main page in the navigation
    /// window.
    /// </summary>
    public partial class App : Application
    {
        private MainViewModel mainViewModel;

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            Logger.Configure();

            if (!new Rockey4NdKey().IsKeyPresent)
            {
                MessageBox.Show("The key of the DORRIVIO Configuration Tool is not present.", "DORRIVIO Configuration Tool",
                    MessageBoxButton.OK, MessageBoxImage.Error);
                // Returning straight after Shutdown means no view model is built, so mainViewModel
                // stays null.
                Shutdown();
                return;
            }

            mainViewModel = new MainViewModel(Dispatcher, new BoardConfigurationRepository(new ProxyEF()), new MinevelProtocol(),
                new ConfigurationRepository(new ProxyEF()));
            MainNavigationView mainNavigationView = new MainNavigationView();
            mainNavigationView.Navigate(new MainView(mainViewModel));
            mainNavigationView.Show();
        }

        protected override void OnExit(ExitEventArgs e)
        {
            // The null check covers the shutdown taken when the key is missing, when OnStartup
            // returned before building the view model.
            if (mainViewModel != null)
            {
                mainViewModel.Dispose();
            }

            Logger.Shutdown();
            base.OnExit(e);
        }
    }
}
