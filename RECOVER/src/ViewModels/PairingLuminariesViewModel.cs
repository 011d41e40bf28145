/*
 * Runs a small window that sends a numbered commissioning command to a USB device and reports
 * whether pairing succeeded. The user picks a number from 1 to 6, and SendCommand passes it with
 * DevicePath to Usbcomm. It shows a waiting text, then replaces it with a localised success or
 * failure string looked up in the language resources for the current culture. Usbcomm's progress
 * flows into CurrentProgress through an event handler, and RequestClose lets the view close the
 * window.
 */
using RECOVER.Infrastructure;
using RECOVER.Models;
using System;
using System.Reflection;
using System.Resources;
using System.Windows.Input;

namespace RECOVER.ViewModels
{
    public class PairingLuminariesViewModel : ViewModelBase, ICloseable
    {
        private string _commisionlightstatustext;
        private int _currentProgress;
        private readonly Usbcomm _uc = new Usbcomm();
        private bool _success;

        public PairingLuminariesViewModel()
        {
            CommisionLightsSendCommand = new RelayCommand(param => SendCommand());
            CommisionLightClose = new RelayCommand(param => CommisionLightCloseMethod());
            // Offers instances 1 to 6 and preselects 1, so the nonzero check in SendCommand passes
            // unless the selection is set to 0 some other way.
            CommisionLightsComboItemsSource = new int[] { 1, 2, 3, 4, 5, 6 };
            CommisionLightsComboSelectedItem = CommisionLightsComboItemsSource[0];
        }

        public ICommand CommisionLightClose { get; private set; }

        public int[] CommisionLightsComboItemsSource { get; set; }

        public int CommisionLightsComboSelectedItem { get; set; }

        public ICommand CommisionLightsSendCommand { get; private set; }

        public string CommisionLightStatusText
        {
            get => _commisionlightstatustext;
            set
            {
                _commisionlightstatustext = value;
                NotifyPropertyChanged(nameof(CommisionLightStatusText));
            }
        }

        public int CurrentProgress
        {
            get => _currentProgress;
            set
            {
                if (_currentProgress != value)
                {
                    _currentProgress = value;
                    NotifyPropertyChanged(nameof(CurrentProgress));
                }
            }
        }

        public string DevicePath { get; set; }

        public event EventHandler<EventArgs> RequestClose;

        private void CommisionLightCloseMethod()
        {
            RequestClose?.Invoke(this, EventArgs.Empty);
        }

        private void ReportProgress(object sender, EventArgs e)
        {
            CurrentProgress = _uc.ReportProgress;
        }

        private void ReportProgressString(object sender, EventArgs e)
        {
        }

        private void SendCommand()
        {
            // A selection of 0 sends nothing and leaves the status text as it was.
            if (CommisionLightsComboSelectedItem != 0)
            {
                var commandInstance = CommisionLightsComboSelectedItem;
                _uc.UpdateReportProgress += ReportProgress;

                _uc.UpdateReportProgressString += ReportProgressString;

                CommisionLightStatusText = "Waiting for response";

                // The call's bool result is kept in _success and decides which final message
                // replaces the waiting text.
                _success = _uc.SendCommissionCommand(commandInstance, DevicePath);

                // Looks up PairingSuccess or PairingFail in the RECOVER.Languages.Language
                // resources for the culture TranslationSource holds, so the message follows the
                // chosen language.
                var rm = new ResourceManager("RECOVER.Languages.Language", Assembly.GetExecutingAssembly());
                CommisionLightStatusText = _success
                    ? rm.GetString("PairingSuccess",
                        TranslationSource.Instance.CurrentCulture)
                    : rm.GetString("PairingFail",
                        TranslationSource.Instance.CurrentCulture);
            }
        }
    }
}
