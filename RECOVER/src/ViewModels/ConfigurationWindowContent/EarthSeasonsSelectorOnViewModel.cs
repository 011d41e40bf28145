/*
 * Drives a Yes/No confirmation dialog. Each button raises RequestClose with true or false and then
 * stores that result in DialogResult, which notifies bindings only when it changes.
 */
using System;
using System.Windows.Input;
using RECOVER.Infrastructure;

namespace RECOVER.ViewModels.ConfigurationWindowContent
{
    public class EarthSeasonsSelectorOnViewModel : ViewModelBase,
        ICloseableT
    {
        bool? _dialogResult;

        public ICommand NoButton { get; set; }

        public ICommand YesButton { get; set; }

        public EarthSeasonsSelectorOnViewModel()
        {
            this.YesButton = new RelayCommand(param => this.InvokeRequestCloseDialog(new RequestCloseEventArgs(true)));
            this.NoButton = new RelayCommand(param => this.InvokeRequestCloseDialog(new RequestCloseEventArgs(false)));
        }

        public event EventHandler<RequestCloseEventArgs> RequestClose;

        private void InvokeRequestCloseDialog(RequestCloseEventArgs e)
        {
            // Copying the delegate to a local before the null check means an unsubscribe between
            // the check and the call cannot leave a null delegate to invoke.
            var handler = RequestClose;
            if (handler != null)
                handler(this, e);
            // DialogResult is updated after the handlers have run, so a handler that reads this
            // property still sees the previous value.
            this.DialogResult = e.DialogResult;
        }

        public ICommand DeleteCloseCommand { get; private set; }

        public bool? DialogResult
        {
            get { return _dialogResult; }
            set
            {
                if (value != _dialogResult)
                {
                    _dialogResult = value;
                    this.OnPropertyChanged("DialogResult");
                }
            }
        }
    }
}
