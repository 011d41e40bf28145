/*
 * Resets one device to factory settings on a BackgroundWorker, then closes the dialog with the
 * outcome. The erase command creates a Usbcomm, routes its progress events into CurrentProgress
 * and ProgressBarStatusBar, and starts the worker. DoWork calls SetDeviceFactorySettings with
 * DevicePath, shows a localized message on the UI thread and writes success or failure into the
 * shared _requestCloseEventArgs. The completion handler then raises RequestClose with those same
 * args and copies their DialogResult. Cancel skips the worker and closes at once with false.
 * DevicePath must be set before the erase command runs.
 */
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using RECOVER.Infrastructure;
using RECOVER.Models;
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Text;
using System.Windows;
using System.Windows.Input;

namespace RECOVER.ViewModels
{
    /// <summary>
    /// Dialog view model that resets the device at DevicePath to factory settings on a background
    /// worker, then raises RequestClose with the outcome in DialogResult.
    /// </summary>
    public sealed class FactorySettingsViewModel : ViewModelBase, ICloseableT
    {
        private BackgroundWorker _backgroundWorker;
        private int _currentProgress;
        private bool? _dialogResult;
        /// <summary>
        /// Shared by EraseDevice, DoWork and the completion handler; DoWork sets its DialogResult
        /// on the worker thread, and it is read only after the worker completes.
        /// </summary>
        private RequestCloseEventArgs _requestCloseEventArgs;
        /// <summary>
        /// Created in EraseDevice; ReportProgress reads its ReportProgress value, so progress
        /// events are expected only from this instance.
        /// </summary>
        private Usbcomm _uc;
        private string _progressbarstatusbar = "";

        public FactorySettingsViewModel()
        {
            // InvokeRequestCloseDialog forces DialogResult to false anyway, so the value passed
            // here does not change the outcome.
            CancelFactorySettings = new RelayCommand(param => InvokeRequestCloseDialog(new RequestCloseEventArgs(false)));

            // The args start as true, but DoWork overwrites DialogResult with the real result
            // before they are raised.
            EraseDeviceConfiguration = new RelayCommand(param => EraseDevice(new RequestCloseEventArgs(true)));
        }

        public ICommand CancelFactorySettings { get; private set; }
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
        /// <summary>
        /// Assigned only after RequestClose has been raised, so it mirrors what handlers received;
        /// it is null until the dialog first closes.
        /// </summary>
        public bool? DialogResult
        {
            get { return _dialogResult; }
            set
            {
                if (value != _dialogResult)
                {
                    _dialogResult = value;
                    OnPropertyChanged("DialogResult");
                }
            }
        }
        public ICommand EraseDeviceConfiguration { get; set; }
        public string ProgressBarStatusBar
        {
            get { return _progressbarstatusbar; }
            set
            {
                _progressbarstatusbar = value;
                this.NotifyPropertyChanged("ProgressBarStatusBar");
            }
        }

        public event EventHandler<RequestCloseEventArgs> RequestClose;


        /// <summary>
        /// BackgroundWorker raises this on the context that started it, so when started from the
        /// command, RequestClose fires on the UI thread.
        /// </summary>
        private void BackgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {

            CloseWindow(_requestCloseEventArgs);
        }

        private void BackgroundWorkter_DoWork(object sender, DoWorkEventArgs e)
        {
            // Blocking call on the worker thread; its bool picks both the message and the
            // DialogResult.
            var resultComm = _uc.SetDeviceFactorySettings(DevicePath);
            ResourceManager LanguageManager = new ResourceManager("RECOVER.Languages.Language", Assembly.GetExecutingAssembly());
            if (resultComm)
            {
                string title = LanguageManager.GetString("FactorySettings", TranslationSource.Instance.CurrentCulture),
                    message = LanguageManager.GetString("DeviceIsBackOnFactorySettings", TranslationSource.Instance.CurrentCulture);

                // Windows may only be touched on the UI thread, hence Invoke; ShowMessageAsync is
                // not awaited, so the worker carries on and the dialog can close while the message
                // is still open.
                Application.Current.Dispatcher.Invoke(() =>
                    {
                        MetroWindow metroWindow = Application.Current.Windows.OfType<MetroWindow>().FirstOrDefault(x => x.IsActive);
                        // With no active MetroWindow no message appears, but the result below is
                        // still recorded.
                        if (metroWindow != null)
                            DialogManager.ShowMessageAsync(metroWindow, title, message, MessageDialogStyle.Affirmative);
                    });

                _requestCloseEventArgs.DialogResult = true;
            }
            else
            {
                string title = LanguageManager.GetString("FactorySettings", TranslationSource.Instance.CurrentCulture),
                    message = LanguageManager.GetString("PleaseCheckYourDeviceAndTryAgain", TranslationSource.Instance.CurrentCulture);

                Application.Current.Dispatcher.Invoke(() =>
                {
                    MetroWindow metroWindow = Application.Current.Windows.OfType<MetroWindow>().FirstOrDefault(x => x.IsActive);
                    if (metroWindow != null)
                        DialogManager.ShowMessageAsync(metroWindow, title, message, MessageDialogStyle.Affirmative);
                });
                _requestCloseEventArgs.DialogResult = false;
            }
        }

        /// <summary>
        /// Handlers run before DialogResult changes, so anything bound to DialogResult updates only
        /// after they return.
        /// </summary>
        private void CloseWindow(RequestCloseEventArgs e)
        {
            RequestClose?.Invoke(this, e);
            DialogResult = e.DialogResult;
        }

        private void EraseDevice(RequestCloseEventArgs e)
        {
            _requestCloseEventArgs = new RequestCloseEventArgs(false);
            // From here on DoWork and the close request share the very object the command created.
            _requestCloseEventArgs = e;

            _uc = new Usbcomm();
            _uc.UpdateReportProgress += ReportProgress;
            _uc.UpdateReportProgressString += ReportProgressString;

            _backgroundWorker = new BackgroundWorker();
            _backgroundWorker.DoWork += BackgroundWorkter_DoWork;
            _backgroundWorker.RunWorkerCompleted += BackgroundWorker_RunWorkerCompleted;
            _backgroundWorker.WorkerReportsProgress = true;
            // Returns immediately; closing happens in the completion handler.
            _backgroundWorker.RunWorkerAsync();

            // The close request is raised when the worker completes.
        }

        private void InvokeRequestCloseDialog(RequestCloseEventArgs e)
        {
            e.DialogResult = false;
            RequestClose?.Invoke(this, e);

            DialogResult = e.DialogResult;
        }

        /// <summary>
        /// The value comes from _uc, not from the event args.
        /// </summary>
        private void ReportProgress(object sender, System.EventArgs e)
        {
            CurrentProgress = _uc.ReportProgress;
        }

        private void ReportProgressString(object sender, System.EventArgs e)
        {
            // Usbcomm passes the status text as the event sender, so its ToString is the message.
            ProgressBarStatusBar = sender.ToString();
        }
    }
}
