/*
 * Drives page navigation from events raised by the shared MainViewModel, which is also the page's
 * data context. A connection-settings request opens a ConnectionSettingsView built on
 * mainViewModel.CommSerial. A loaded configuration opens the board configuration admin page.
 * Choosing a board configuration there is written back to the same MainViewModel and stored as the
 * last used one in application settings. Each navigation builds new repositories over a new
 * ProxyEF.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using DORRIVIO.ConfigurationTool.Domain.Entities;
using DORRIVIO.ConfigurationTool.UI.ViewModels;
using DORRIVIO.ConfigurationTool.Domain.Repositories;
using DORRIVIO.ConfigurationTool.Domain.Serialization;
using DORRIVIO.ConfigurationTool.UI.Properties;
using Settings = DORRIVIO.ConfigurationTool.UI.Properties.Settings;

namespace DORRIVIO.ConfigurationTool.UI.Views
{
    public partial class MainView : Page
    {
        private readonly MainViewModel mainViewModel;

        public MainView(MainViewModel viewModel)
        {
            InitializeComponent();
            mainViewModel = viewModel;
            DataContext = mainViewModel;

            // Subscribed in the constructor so that events raised once the page exists are handled
            // here.
            mainViewModel.ConnectionSettingsOpened += MainViewModelConnectionSettingsOpened;
            mainViewModel.ConfigurationLoaded += MainViewModelConfigurationLoaded;
        }

        private void MainViewModelConnectionSettingsOpened(object sender, System.EventArgs e)
        {         
            NavigationService.Navigate(new ConnectionSettingsView(new ConnectionSettingsPageViewModel(mainViewModel.CommSerial,
                new ConfigurationRepository(new ProxyEF()))));
        }

        private void MainViewModelConfigurationLoaded(object sender, System.EventArgs e)
        {
            var boardConfigurationAdminViewModel =
                new BoardConfigurationAdminViewModel(new BoardConfigurationRepository(new ProxyEF()));
            // Subscribed before navigating so that a selection on the admin page flows back to
            // this page's view model.
            boardConfigurationAdminViewModel.BoardConfigurationSelected += ViewModelBoardConfigurationSelected;
            NavigationService.Navigate(new BoardConfigurationAdminView(boardConfigurationAdminViewModel));
        }

        private void ViewModelBoardConfigurationSelected(object sender, System.EventArgs e)
        {
            // The selected configuration arrives as the sender, not in the event args, so a sender
            // of any other type is ignored.
            var boardConfiguration = sender as BoardConfiguration;
            if (boardConfiguration == null)
                return;

            mainViewModel.SelectedBoardConfiguration = boardConfiguration;

            Settings.Default.LastBoardConfiguration = boardConfiguration.Id;
            // Save writes the new value to disk so it outlives this session; setting the property
            // alone only changes the in-memory value.
            Settings.Default.Save();
        }
    }
}
