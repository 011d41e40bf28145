/*
 * Lets the user pick a .bin image and writes it to Device on a BackgroundWorker. OpenFileButton
 * stores the chosen path and enables the upgrade button. UpgradeButton locks the cancel button,
 * the backup option and itself, then starts the worker. DoWork calls Uc.UpgradeFirmware with the
 * device path, firmware id, file path and backup flag, and shows a localized result on the main
 * window. Completion, like the cancel command, raises RequestClose with empty args, so no result
 * value reaches the caller. Device must be set before an upgrade starts, since DoWork reads it.
 * StructTimeZone, declared alongside, only pairs a time zone id with a display name.
 */
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using RECOVER.Infrastructure;
using RECOVER.Models;
using RECOVER.ViewModels;
using System;
using System.ComponentModel;
using System.Reflection;
using System.Resources;
using System.Text;
using System.Windows;
using System.Windows.Input;

namespace RECOVER.ViewModels
{
    public class FirmwareUpgradeViewModel : ViewModelBase, ICloseable
    {
        private BackgroundWorker _backgroundWorker;
        private string _binFilePath;
        private int _currentProgress;
        private Devices _device;
        /// <summary>
        /// Public and created once per view model; no progress handlers are attached to it in this
        /// class.
        /// </summary>
        public readonly Usbcomm Uc = new Usbcomm();
        private string _filefirmwareversion = "";
        /// <summary>
        /// Starts true and is turned off when an upgrade begins; nothing here turns it back on.
        /// </summary>
        private bool _isCancelInFirmwareUpdateEnabled = true;
        private bool _madeConfigurationBackup = false;
        /// <summary>
        /// Cleared when a bootloader-mode device is assigned or an upgrade starts, and never
        /// re-enabled in this class.
        /// </summary>
        private bool _madeConfigurationBackupEnabled = true;
        private string _progressbarstatusbar = "";
        /// <summary>
        /// False until a file has been chosen.
        /// </summary>
        private bool _upgradebuttonenabled;

        public FirmwareUpgradeViewModel()
        {
            OpenFileButton = new RelayCommand(param => OpenBinFile());

            UpgradeButton = new RelayCommand(param => UpgradeButtonMethod());

            // Closes without running anything and without a result.
            CancelUpgradeWindow = new RelayCommand(param => RequestClose?.Invoke(this, EventArgs.Empty));
        }

        public ICommand CancelUpgradeWindow { get; private set; }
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
        public Devices Device
        {
            get { return _device; }
            set
            {

                // Compares references, so assigning the same object again does nothing; no change
                // notification is raised for Device itself.
                if (!ReferenceEquals(_device, value))
                {
                    _device = value;

                    // Example: assigning a device with BootloaderMode true sets
                    // MadeConfigurationBackup false and disables it; a later device not in
                    // bootloader mode leaves both as they are.
                    if (Device.BootloaderMode)
                    {
                        MadeConfigurationBackup = false;
                        MadeConfigurationBackupEnabled = false;
                    }
                }
            }
        }
        public string FileFirmwareVersion
        {
            get { return _filefirmwareversion; }
            set
            {
                if (_filefirmwareversion != value)
                {
                    _filefirmwareversion = value;
                    NotifyPropertyChanged("FileFirmwareVersion");
                }
            }
        }
        public bool IsCancelInFirmwareUpdateEnabled
        {
            set
            {
                if (_isCancelInFirmwareUpdateEnabled != value)
                {
                    _isCancelInFirmwareUpdateEnabled = value;
                    NotifyPropertyChanged("IsCancelInFirmwareUpdateEnabled");
                }
            }
            get
            {
                return _isCancelInFirmwareUpdateEnabled;
            }
        }
        public bool MadeConfigurationBackup
        {
            set
            {
                if (_madeConfigurationBackup != value)
                {
                    _madeConfigurationBackup = value;
                    NotifyPropertyChanged("MadeConfigurationBackup");
                }
            }
            get
            {
                return _madeConfigurationBackup;
            }
        }
        public bool MadeConfigurationBackupEnabled
        {
            set
            {
                if (_madeConfigurationBackupEnabled != value)
                {
                    _madeConfigurationBackupEnabled = value;
                    NotifyPropertyChanged("MadeConfigurationBackupEnabled");
                }
            }
            get
            {
                return _madeConfigurationBackupEnabled;
            }
        }
        public ICommand OpenFileButton { get; set; }
        public string ProgressBarStatusBar
        {
            get { return _progressbarstatusbar; }
            set
            {
                _progressbarstatusbar = value;
                this.NotifyPropertyChanged("ProgressBarStatusBar");
            }
        }
        public ICommand UpgradeButton { get; set; }
        public bool UpgradeButtonEnabled
        {
            get { return _upgradebuttonenabled; }
            set
            {
                if (_upgradebuttonenabled != value)
                {
                    _upgradebuttonenabled = value;
                    this.NotifyPropertyChanged("UpgradeButtonEnabled");
                }
            }
        }

        public event EventHandler<EventArgs> RequestClose;


        /// <summary>
        /// Raised whether the upgrade succeeded or failed; the outcome is shown only through the
        /// message.
        /// </summary>
        private void BackgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            RequestClose?.Invoke(this, EventArgs.Empty);
        }

        private void BackgroundWorkter_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on the worker thread and blocks until the upgrade returns; Device and
            // _binFilePath are read here, off the UI thread.
            var resultComm = Uc.UpgradeFirmware(Device.DevicePath, Device.FirmwareVersionId,
                                                _binFilePath, MadeConfigurationBackup, Device.FirmwareVersionId);
            ResourceManager LanguageManager = new ResourceManager("RECOVER.Languages.Language", Assembly.GetExecutingAssembly());
            if (resultComm)
            {
                string title = LanguageManager.GetString("FirmwareUpdate", TranslationSource.Instance.CurrentCulture),
                    message = LanguageManager.GetString("DeviceFirmwareIsUpToDate", TranslationSource.Instance.CurrentCulture);

                // Invoke moves to the UI thread; if MainWindow is not a MetroWindow, nothing is
                // shown, and the message is not awaited, so completion can close the window while
                // it is open.
                Application.Current.Dispatcher.Invoke(() =>
                    {
                        MetroWindow metroWindow = Application.Current.MainWindow as MetroWindow;
                        if (metroWindow != null)
                            DialogManager.ShowMessageAsync(metroWindow, title, message, MessageDialogStyle.Affirmative);
                    });
            }
            else
            {

                string title = LanguageManager.GetString("FirmwareUpdate", TranslationSource.Instance.CurrentCulture),
                    message = LanguageManager.GetString("ErrorOccuredWhileUpdatingFirmware", TranslationSource.Instance.CurrentCulture);

                Application.Current.Dispatcher.Invoke(() =>
                    {
                        MetroWindow metroWindow = Application.Current.MainWindow as MetroWindow;
                        if (metroWindow != null)
                            DialogManager.ShowMessageAsync(metroWindow, title, message, MessageDialogStyle.Affirmative);
                    });

            }

        }

        /// <summary>
        /// The WinForms dialog is modal; cancelling it keeps any earlier path.
        /// </summary>
        private void OpenBinFile()
        {
            System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog();
            openFileDialog.Filter = "ZALBEDOR Recover files (.bin)|*.bin";
            openFileDialog.FilterIndex = 1;
            openFileDialog.Title = "Select .bin file for firmware upgrade";
            openFileDialog.Multiselect = false;
            if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                try
                {
                    this._binFilePath = openFileDialog.FileName;
                }
                catch (Exception)
                {
                }
            }
            // Example: cancelling the first dialog leaves the path null and the button off; after
            // a file is picked, a later cancel keeps it enabled.
            UpgradeButtonEnabled = (this._binFilePath != null);
        }

        private void UpgradeButtonMethod()
        {
            // Controls are locked before the worker starts so a second click cannot start another
            // upgrade.
            IsCancelInFirmwareUpdateEnabled = false;
            MadeConfigurationBackupEnabled = false;
            UpgradeButtonEnabled = false;

            if (this._binFilePath == null && _binFilePath == "")
                return;

            this._backgroundWorker = new BackgroundWorker();
            this._backgroundWorker.DoWork += BackgroundWorkter_DoWork;
            this._backgroundWorker.RunWorkerCompleted += BackgroundWorker_RunWorkerCompleted;
            this._backgroundWorker.WorkerReportsProgress = true;
            // Returns at once; DoWork runs on a thread-pool thread.
            this._backgroundWorker.RunWorkerAsync();
        }
    }

    /// <summary>
    /// Holds a time zone id and its display name; no logic of its own.
    /// </summary>
    public struct StructTimeZone
    {
        public string TimeZoneId { get; set; }
        public string TimeZoneName { get; set; }
    }
}
