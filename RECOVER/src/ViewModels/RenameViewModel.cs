/*
 * Renames a USB-connected device and reports the progress of the rename. RenameOk runs ChangeName,
 * which acts only if a new name was entered. It creates a Usbcomm and subscribes to its progress
 * events so CurrentProgress and ProgressBarStatusBar follow the operation. It then calls
 * RenameDevice with DevicePath and shows a localized success or error message. Both commands
 * finish by raising RequestClose and then setting DialogResult; an empty name skips the rename but
 * still closes with true.
 */
using System;
using System.Linq;
using System.Resources;
using System.Reflection;
using RECOVER.Models;
using System.Windows.Input;
using RECOVER.Infrastructure;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using System.Windows;

namespace RECOVER.ViewModels
{
    public sealed class RenameViewModel : ViewModelBase,
        ICloseableT
    {
        int _currentProgress;
        bool? _dialogResult;
        string _progressbarstatusbar = "";
        string _renamedevicenewname;
        Usbcomm _uc;

        public RenameViewModel()
        {
            // RenameOk closes with true, RenameCloseCommand with false.
            this.RenameOk = new RelayCommand(param => this.ChangeName(new RequestCloseEventArgs(true)));
            this.RenameCloseCommand = new RelayCommand(param => this.InvokeRequestCloseDialog(new RequestCloseEventArgs(false)));
        }

        public int CurrentProgress
        {
            get { return _currentProgress; }
            set
            {
                if (_currentProgress != value)
                {
                    _currentProgress = value;
                    NotifyPropertyChanged("CurrentProgress");
                }
            }
        }

        public string DevicePath { get; set; }

        public event EventHandler<RequestCloseEventArgs> RequestClose;

        public ICommand RenameCloseCommand { get; private set; }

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

        public string ProgressBarStatusBar
        {
            get { return _progressbarstatusbar; }
            set
            {
                _progressbarstatusbar = value;
                NotifyPropertyChanged("ProgressBarStatusBar");
            }
        }

        public string RenameDeviceNewName
        {
            get { return _renamedevicenewname; }
            set
            {
                _renamedevicenewname = value;
                NotifyPropertyChanged("RenameDeviceNewName");
            }
        }

        public ICommand RenameOk { get; set; }

        private void ChangeName(RequestCloseEventArgs e)
        {
            ResourceManager rm = new ResourceManager("RECOVER.Languages.Language", Assembly.GetExecutingAssembly());
            if (!String.IsNullOrEmpty(this.RenameDeviceNewName))
            {
                // A fresh Usbcomm is created per rename and kept in _uc, because ReportProgress
                // reads its ReportProgress value.
                _uc = new Usbcomm();
                _uc.UpdateReportProgress += ReportProgress;
                _uc.UpdateReportProgressString += ReportProgressString;
                // RenameDevice is called synchronously, so the dialog stays open until it returns.
                bool success = _uc.RenameDevice(this.DevicePath, this.RenameDeviceNewName);

                if (success == true)
                {
                    var header = rm.GetString("NameChange", TranslationSource.Instance.CurrentCulture);
                    var message = rm.GetString("NewNameIsSaved", TranslationSource.Instance.CurrentCulture);

                    // Dispatcher.Invoke runs the lookup on the UI thread. The success message goes
                    // to the first active MetroWindow, the error message to the main window when
                    // it is a MetroWindow, and nothing is shown if no window is found.
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        var metroWindow = Application.Current.Windows.OfType<MetroWindow>().FirstOrDefault(x => x.IsActive is true);
                        // ShowMessageAsync is not awaited, so the dialog closes while the message
                        // is still on screen.
                        if (metroWindow != null)
                            metroWindow.ShowMessageAsync(header, message);
                    }));
                }
                else
                {
                    var header = rm.GetString("NameChange", TranslationSource.Instance.CurrentCulture);
                    var message = rm.GetString("ErrorOccuredWhileNameChanging", TranslationSource.Instance.CurrentCulture);

                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        var metroWindow = Application.Current.MainWindow as MetroWindow;

                        if (metroWindow != null)
                            metroWindow.ShowMessageAsync(header, message);
                    }));
                }
            }

            // Closing happens on success, on failure and for an empty name, always with the result
            // passed in.
            var handler = RequestClose;
            handler?.Invoke(this, e);
            this.DialogResult = e.DialogResult;
        }

        private void InvokeRequestCloseDialog(RequestCloseEventArgs e)
        {
            // Overwrites whatever result the args carry, so cancelling always reports false.
            e.DialogResult = false;
            var handler = RequestClose;
            if (handler != null)
                handler(this, e);
            this.DialogResult = e.DialogResult;
        }

        private void ReportProgress(object sender, EventArgs e)
        {
            // The new value is read from _uc itself, not from the event arguments.
            this.CurrentProgress = _uc.ReportProgress;
        }

        private void ReportProgressString(object sender, EventArgs e)
        {
            // The status text is the sender's string form, not anything in the event arguments.
            this.ProgressBarStatusBar = sender.ToString();
        }
    }
}
