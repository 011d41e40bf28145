/*
 * Holds the values of the general button settings page: four numeric thresholds, a press time and
 * three mode switches. Each of these raises PropertyChanged when set. The constructor assigns the
 * defaults through the properties. It then reads the localized label for this page from the
 * RECOVER.Languages.Language resources in TranslationSource's current culture and uses it as both
 * the button name and the tooltip.
 */
using RECOVER.Infrastructure;
using System.Reflection;
using System.Resources;

namespace RECOVER.ViewModels.ConfigurationWindowContent
{
    public class ButtonGeneralSettingsViewModel : ViewModelBase, IPageViewModel, IPageViewModel2, IPageViewModel3
    {
        #region Fields

        private int _lightturnoffthresholdminutes;
        private int _nurselightonvalue;
        private int _presstimetoactivatesecondfunctionlayer;
        private int _readinglightonmaximumvalue;
        private int _readinglightonmiddlevalue;
        private bool _enableCleaningModeBinding;

        private bool _enableDemonstrationModeAtNightBinding;

        /// <summary>
        /// The initializer and the constructor both set this to true, so the default does not
        /// depend on which of them runs.
        /// </summary>
        private bool _restartDayRoutineBinding = true;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Defaults: reading light middle 25, reading light maximum 50, turn-off threshold 135
        /// minutes, nurse light 50, press time 500. None of the setters checks ranges, so later
        /// assignments can be any int.
        /// </summary>
        public ButtonGeneralSettingsViewModel()
        {
            ReadingLightOnMiddleValue = 25;
            ReadingLightOnMaximumValue = 50;
            LightTurnOffThresholdMinutes = 135;
            NurseLightOnValue = 50;
            PressTimeToActivateSecondFunctionLayer = 500;
            RestartDayRoutineBinding = true;
            EnableCleaningModeBinding = false;
            EnableDemonstrationModeAtNightBinding = false;

            // ResourceManager.GetString returns null for a missing key, which would leave both
            // ButtonName and ToolTipText null. The label is read once here, so a later culture
            // change does not update it.
            ResourceManager lp = new ResourceManager("RECOVER.Languages.Language", Assembly.GetExecutingAssembly());
            string Translated = lp.GetString("GeneralSettingsButton", TranslationSource.Instance.CurrentCulture);

            ButtonName = Translated;

            ToolTipText = Translated;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Not set here, so it stays 0 until a caller assigns it.
        /// </summary>
        public int FileVersion { get; set; }

        /// <summary>
        /// ButtonName, IconPath, FileVersion and ToolTipText are plain auto-properties, so changing
        /// them after binding does not refresh the view.
        /// </summary>
        public string ButtonName { get; set; }

        public string IconPath { get; set; }

        public int LightTurnOffThresholdMinutes
        {
            get
            {
                return _lightturnoffthresholdminutes;
            }

            set
            {
                _lightturnoffthresholdminutes = value;
                NotifyPropertyChanged("LightTurnOffThresholdMinutes");
            }
        }

        public int NurseLightOnValue
        {
            get
            {
                return _nurselightonvalue;
            }

            set
            {
                _nurselightonvalue = value;
                NotifyPropertyChanged("NurseLightOnValue");
            }
        }

        public int PressTimeToActivateSecondFunctionLayer
        {
            get
            {
                return _presstimetoactivatesecondfunctionlayer;
            }

            set
            {
                _presstimetoactivatesecondfunctionlayer = value;
                NotifyPropertyChanged("PressTimeToActivateSecondFunctionLayer");
            }
        }

        public int ReadingLightOnMaximumValue
        {
            get
            {
                return _readinglightonmaximumvalue;
            }

            set
            {
                _readinglightonmaximumvalue = value;
                NotifyPropertyChanged("ReadingLightOnMaximumValue");
            }
        }

        public int ReadingLightOnMiddleValue
        {
            get
            {
                return _readinglightonmiddlevalue;
            }

            set
            {
                _readinglightonmiddlevalue = value;
                NotifyPropertyChanged("ReadingLightOnMiddleValue");
            }
        }

        public bool RestartDayRoutineBinding
        {
            get { return _restartDayRoutineBinding; }
            set { _restartDayRoutineBinding = value; NotifyPropertyChanged("RestartDayRoutineBinding"); }
        }

        public bool EnableCleaningModeBinding
        {
            get
            {
                return _enableCleaningModeBinding;
            }

            set
            {
                _enableCleaningModeBinding = value;
                NotifyPropertyChanged("EnableCleaningModeBinding");
            }
        }

        public bool EnableDemonstrationModeAtNightBinding
        {
            get
            {
                return _enableDemonstrationModeAtNightBinding;
            }

            set
            {
                _enableDemonstrationModeAtNightBinding = value;
                NotifyPropertyChanged("EnableDemonstrationModeAtNightBinding");
            }
        }

        public string ToolTipText { get; set; }

        #endregion Properties
    }
}
