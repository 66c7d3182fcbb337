/*
 * Code-behind for a loading indicator user control that only loads its XAML-defined content.
 */
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace DORRIVIO.ConfigurationTool.UI.UserControls
{
    public partial class LoadingControl : UserControl
    {
        public LoadingControl()
        {
            InitializeComponent();
        }
    }
}
