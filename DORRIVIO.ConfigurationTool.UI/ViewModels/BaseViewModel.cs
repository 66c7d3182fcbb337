/*
 * Gives view models one PropertyChanged event and a helper that raises it by property name. When
 * no handler is attached, raising it does nothing.
 */
using System.ComponentModel;

namespace DORRIVIO.ConfigurationTool.UI.ViewModels
{
    public abstract class BaseViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
