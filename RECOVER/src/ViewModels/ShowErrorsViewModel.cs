/*
 * Holds the error list of one device for a dialog. ShowErrorsClose raises RequestClose with empty
 * arguments, and whichever subscriber handles that event does the closing.
 */
using System;
using System.Windows.Input;
using RECOVER.Models;
using RECOVER.Infrastructure;
using System.Collections.Generic;

namespace RECOVER.ViewModels
{
    public class ShowErrorsViewModel : ViewModelBase, ICloseable
    {
        List<DeviceErrors> _errorFromSelectedDevice;

        public ShowErrorsViewModel()
        {
            this.ShowErrorsClose = new RelayCommand(param => this.ShowErrorsCloseMethod());
            // Starts with an empty list so bindings never see null. Replacing the list notifies,
            // but adding to it does not, because List<T> raises no collection-change events.
            this.ErrorFromSelectedDevice = new List<DeviceErrors>();
        }

        public string DevicePath { get; set; }
        public List<DeviceErrors> ErrorFromSelectedDevice
        {
            get { return _errorFromSelectedDevice; }
            set
            {
                _errorFromSelectedDevice = value;
                NotifyPropertyChanged("ErrorFromSelectedDevice");
            }
        }

        public ICommand ShowErrorsClose
        {
            get;
            private set;
        }

        public event EventHandler<EventArgs> RequestClose;

        private void ShowErrorsCloseMethod()
        {
            var handler = this.RequestClose;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
