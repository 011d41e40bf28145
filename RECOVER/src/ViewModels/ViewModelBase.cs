/*
 * Raises INotifyPropertyChanged's event for derived view models; NotifyPropertyChanged and
 * OnPropertyChanged do exactly the same, and with no subscriber nothing happens.
 */
using System.ComponentModel;

namespace RECOVER.ViewModels
{
    /// <summary> Base of the view models: raises PropertyChanged </summary>
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected void OnPropertyChanged(string propertyName)
        {
            NotifyPropertyChanged(propertyName);
        }
    }
}
