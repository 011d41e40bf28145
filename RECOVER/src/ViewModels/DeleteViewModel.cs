/*
 * Backs a yes/no confirmation dialog. Each button raises RequestClose with its answer and then
 * records that answer in DialogResult, so a listener can close the window and the caller can read
 * the choice. DialogResult stays null until a button is used.
 */
using System;
using RECOVER.Infrastructure;
using System.Windows.Input;
using System.Windows;

namespace RECOVER.ViewModels
{
    public sealed class DeleteViewModel : ViewModelBase, ICloseableT
    {
        public ICommand NoButton { get; set; }
        public ICommand YesButton { get; set; }

        private bool? _dialogResult;

        public DeleteViewModel()
        {
            YesButton = new RelayCommand(param => InvokeRequestCloseDialog(new RequestCloseEventArgs(true)));
            NoButton = new RelayCommand(param => InvokeRequestCloseDialog(new RequestCloseEventArgs(false)));
        }

        public event EventHandler<RequestCloseEventArgs> RequestClose;

        private void InvokeRequestCloseDialog(RequestCloseEventArgs e)
        {
            // Reads the event into a local first so the null check and the call use the same
            // handler list; DialogResult is set only after the handlers run, so they still see the
            // old value.
            EventHandler<RequestCloseEventArgs> handler = RequestClose;
            handler?.Invoke(this, e);

            DialogResult = e.DialogResult;
        }
        public ICommand DeleteCloseCommand { get; private set; }

        public bool? DialogResult
        {
            get => _dialogResult;
            set
            {
                if (value != _dialogResult)
                {
                    _dialogResult = value;
                    OnPropertyChanged("DialogResult");
                }
            }
        }
    }
}
