using System.Windows;
using DORRIVIO.ConfigurationTool.UI.ViewModels;

namespace DORRIVIO.ConfigurationTool.UI.Views
{
    /// <summary>
    /// Editor window of one board configuration: its controllers, terminals and keyboards.
    /// </summary>
    public partial class BoardConfigurationView : Window
    {
        private readonly BoardConfigurationViewModel viewModel;

        public BoardConfigurationView(BoardConfigurationViewModel viewModel)
        {
            InitializeComponent();
            this.viewModel = viewModel;
            DataContext = viewModel;
            this.viewModel.KeyboardMappingOpened += ViewModelKeyboardMappingOpened;
        }

        /// <summary>
        /// Opens the keyboard of the selected terminal; an accepted mapping becomes its Keyboard.
        /// </summary>
        private void ViewModelKeyboardMappingOpened(object sender, System.EventArgs e)
        {
            var mappingViewModel = new KeyboardMappingViewModel(viewModel.SelectedTerminal.Keyboard);
            var mappingView = new KeyboardMappingView(mappingViewModel) { Owner = this };
            mappingViewModel.Accepted += (s, a) =>
            {
                viewModel.SelectedTerminal.Keyboard = mappingViewModel.Keyboard;
                mappingView.Close();
            };
            mappingViewModel.Canceled += (s, a) => mappingView.Close();
            mappingView.ShowDialog();
        }
    }
}
