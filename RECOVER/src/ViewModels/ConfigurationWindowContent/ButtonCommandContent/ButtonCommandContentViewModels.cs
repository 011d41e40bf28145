/*
 * Holds small view models and data holders for configuring button commands and day routines. The
 * empty and examination-light view models fill the base properties NameComboBox,
 * ButtonFunctionName and AvailableCommand in their constructors. They read their display text from
 * the RECOVER.Languages.Language resources in the culture held by TranslationSource.Instance. The
 * profile rename view model turns its two commands into RequestClose events. OK first checks
 * ProfileName and raises the event only when the name passes, while close raises it at once with a
 * false result; after each raise, DialogResult takes the value left in the event arguments.
 */
using MahApps.Metro.Controls.Dialogs;
using RECOVER.Infrastructure;
using RECOVER.ViewModels.ConfigurationWindowContent.ButtonCommandContent.DayRoutineContent;
using RECOVER.Views.ConfigurationWindowContent.ButtonCommandContent;
using System;
using System.Linq;
using System.Resources;
using System.Windows;

namespace RECOVER.ViewModels.ConfigurationWindowContent.ButtonCommandContent
{
    /// <summary>
    /// Pair of diagram pixel coordinates; DoffViewModel.UpdateDiagram stores each node's X and Y in
    /// these so it can re-add the nodes after the Y axis changes.
    /// </summary>
    public class NodesXYPositions
    {
        public double Xposition { get; set; }
        public double Yposition { get; set; }
    }

    /// <summary>
    /// Plain data holder with an X value, one Y value per colour channel (2200 K, 2700 K, 6000 K
    /// and blue), and brightness and preview values; it has no logic of its own.
    /// </summary>
    public class PointPosition
    {
        public double Brightness { get; set; }
        public double Preview { get; set; }

        public double X { get; set; }

        public double Y2200K { get; set; }

        public double Y2700K { get; set; }
        public double Y6000K { get; set; }
        public double YBlue { get; set; }
    }

    /// <summary>
    /// Base for the day routine pages. DayRoutineTag is a plain auto-property, so changing it
    /// raises no PropertyChanged, unlike the notifying properties of the derived view models.
    /// </summary>
    public class DayRoutineViewModelBase : ViewModelBase
    {
        public DayRoutineOptions DayRoutineTag { get; set; }
    }

    /// <summary>
    /// Represents the "no command" choice: the combo box shows the localized EmptyCommas text while
    /// the function name is an empty string.
    /// </summary>
    public class EmptyViewModel : ButtonCommandViewModelBase
    {
        public EmptyViewModel()
        {
            // The text is looked up once, in the culture chosen in TranslationSource at
            // construction time, and copied into the properties, so a later language switch does
            // not change it on an existing instance.
            var resmgr = new ResourceManager("RECOVER.Languages.Language",
                                             System.Reflection.Assembly.GetExecutingAssembly());
            var emptyCommas = resmgr.GetString("EmptyCommas",
                                               TranslationSource.Instance
                                                                .CurrentCulture);

            NameComboBox = emptyCommas;
            ButtonFunctionName = "";
            AvailableCommand = AvailableCommands.Empty;
        }
    }

    /// <summary>
    /// Examination light command: a slider value that notifies on change, a fixed choice of levels,
    /// and two flag arrays that bound controls can read.
    /// </summary>
    public class ExaminationLightViewModel : ButtonCommandViewModelBase
    {
        private int _examinationlightslidervalue;

        /// <summary>
        /// Twelve flags, all false at start. The setter replaces the whole array and notifies, but
        /// writing a single element of the array raises no change notification.
        /// </summary>
        private bool[] _combiningContentButtonEnabledButtonLevelEx = new bool[12];

        /// <summary>
        /// Sixteen flags, all false at start; the same rule applies: only assigning a new array
        /// notifies.
        /// </summary>
        private bool[] _combiningCommandsButtonEx = new bool[16];

        public ExaminationLightViewModel()
        {
            var resmgr = new ResourceManager("RECOVER.Languages.Language",
                                             System.Reflection.Assembly.GetExecutingAssembly());
            var examinationLight = resmgr.GetString("ExaminationLight",
                                                    TranslationSource.Instance
                                                                     .CurrentCulture);

            // Defaults are a slider at 100 and levels 1 to 6 with level 1 selected.
            // ExaminationLightItemsSource and ExaminationLightSelectedItem are plain
            // auto-properties, so replacing them later raises no notification; only the slider
            // value does.
            ExaminationLightSliderValue = 100;
            ExaminationLightItemsSource = new[] { 1, 2, 3, 4, 5, 6 };
            ExaminationLightSelectedItem = ExaminationLightItemsSource[0];

            // Both the combo box text and the function name take the same localized
            // ExaminationLight string.
            NameComboBox = examinationLight;
            ButtonFunctionName = examinationLight;
            AvailableCommand = AvailableCommands.ExaminationLight;
        }

        public int[] ExaminationLightItemsSource { get; set; }

        public int ExaminationLightSelectedItem { get; set; }

        public int ExaminationLightSliderValue
        {
            get => _examinationlightslidervalue;
            set
            {
                _examinationlightslidervalue = value;
                NotifyPropertyChanged(nameof(ExaminationLightSliderValue));
            }
        }

        #region ExamLightExClass

        public bool[] CombiningContentButtonEnabledButtonLevelEx
        {
            get => _combiningContentButtonEnabledButtonLevelEx;
            set
            {
                _combiningContentButtonEnabledButtonLevelEx = value;
                NotifyPropertyChanged(nameof(CombiningContentButtonEnabledButtonLevelEx));
            }
        }

        public bool[] CombiningCommandsButtonEx
        {
            get => _combiningCommandsButtonEx;
            set
            {
                _combiningCommandsButtonEx = value;
                NotifyPropertyChanged(nameof(CombiningCommandsButtonEx));
            }
        }

        #endregion ExamLightExClass

        public string IconPath { get; set; }

        public bool IsSelectable { get; set; }
    }

    /// <summary>
    /// View model of the rename dialog; the OK and cancel commands both close it through
    /// RequestClose and reflect the outcome in DialogResult.
    /// </summary>
    public class ProfileRenameWindowViewModel : ViewModelBase, ICloseableT
    {
        /// <summary>
        /// Null until a command has run, then true after an accepted OK or false after close,
        /// unless a RequestClose handler changed the value in the event arguments.
        /// </summary>
        private bool? _dialogResult;

        private string _profilename;

        public ProfileRenameWindowViewModel()
        {
            // The true passed here does not decide the outcome, because GiveName sets DialogResult
            // on the arguments to true itself, and only after its name checks pass.
            NameProfileOk = new RelayCommand(
                                             param => GiveName(
                                                               new RequestCloseEventArgs(true)));

            NameProfileCloseCommand = new RelayCommand(
                                                       param => InvokeRequestCloseDialog(
                                                                                         new
                                                                                             RequestCloseEventArgs(
                                                                                                                   false)));
        }

        /// <summary>
        /// Only a real change is stored and announced, so assigning the same value again raises no
        /// PropertyChanged.
        /// </summary>
        public bool? DialogResult
        {
            get => _dialogResult;
            set
            {
                if (value != _dialogResult)
                {
                    _dialogResult = value;
                    OnPropertyChanged(nameof(DialogResult));
                }
            }
        }

        /// <summary>
        /// Raised by both commands. With no subscriber, the commands still set DialogResult from
        /// the arguments.
        /// </summary>
        public event EventHandler<RequestCloseEventArgs> RequestClose;

        public System.Windows.Input.ICommand NameProfileCloseCommand { get; set; }

        public System.Windows.Input.ICommand NameProfileOk { get; set; }

        public string ProfileName
        {
            get => _profilename;
            set
            {
                _profilename = value;
                NotifyPropertyChanged(nameof(ProfileName));
            }
        }

        /// <summary>
        /// Handles OK. A null or empty name shows an error message and the dialog stays open.
        /// </summary>
        private void GiveName(RequestCloseEventArgs e)
        {
            // Null and empty names are tested separately but show the same Error and
            // NoNameIsEntered texts. A name made only of spaces is neither null nor empty, so it
            // passes both tests and closes the dialog.
            if (ProfileName == null)
            {
                var resmgr = new ResourceManager("RECOVER.Languages.Language",
                                                 System.Reflection.Assembly.GetExecutingAssembly());
                var error = resmgr.GetString("Error", TranslationSource.Instance
                                                                       .CurrentCulture);
                var nonameisentered = resmgr.GetString("NoNameIsEntered",
                                                       TranslationSource.Instance
                                                                        .CurrentCulture);

                // Dispatcher.Invoke runs the lambda on the UI thread and waits for it, because
                // Application.Current.Windows and IsActive are read there. The message goes to the
                // first active MetroWindow found.
                Application.Current.Dispatcher.Invoke(
                                                      new Action(
                                                           () =>
                                                           {
                                                               var activeWindow = Application
                                                                                  .Current
                                                                                  .Windows
                                                                                  .OfType<
                                                                                      MahApps
                                                                                      .Metro
                                                                                      .Controls
                                                                                      .MetroWindow
                                                                                  >()
                                                                                  .FirstOrDefault(
                                                                                                  x =>
                                                                                                      x
                                                                                                          .IsActive);
                                                               // If no MetroWindow is active, no message is shown;
                                                               // ShowMessageAsync is not awaited, so GiveName
                                                               // returns before the user dismisses it.
                                                               if (activeWindow != null)
                                                                   DialogManager
                                                                       .ShowMessageAsync(
                                                                                         activeWindow,
                                                                                         error,
                                                                                         nonameisentered);
                                                           }));
                // Returning here skips RequestClose, so the dialog stays open and DialogResult
                // keeps its earlier value.
                return;
            }

            if (ProfileName == "")
            {
                var resmgr = new ResourceManager("RECOVER.Languages.Language",
                                                 System.Reflection.Assembly.GetExecutingAssembly());
                var error = resmgr.GetString("Error", TranslationSource.Instance
                                                                       .CurrentCulture);
                var nonameisentered = resmgr.GetString("NoNameIsEntered",
                                                       TranslationSource.Instance
                                                                        .CurrentCulture);

                Application.Current.Dispatcher.Invoke(
                                                      new Action(
                                                           () =>
                                                           {
                                                               var activeWindow = Application
                                                                                  .Current
                                                                                  .Windows
                                                                                  .OfType<
                                                                                      MahApps
                                                                                      .Metro
                                                                                      .Controls
                                                                                      .MetroWindow
                                                                                  >()
                                                                                  .FirstOrDefault(
                                                                                                  x =>
                                                                                                      x
                                                                                                          .IsActive);
                                                               if (activeWindow != null)
                                                                   DialogManager
                                                                       .ShowMessageAsync(
                                                                                         activeWindow,
                                                                                         error,
                                                                                         nonameisentered);
                                                           }));
                return;
            }

            // Reached only after both checks pass; handlers see true and may change it before it
            // is copied back.
            e.DialogResult = true;

            // Copying the delegate into a local reads the event field once, so a handler that
            // unsubscribes during the call cannot null it between the check and the invoke.
            EventHandler<RequestCloseEventArgs> handler = RequestClose;
            handler?.Invoke(this, e);

            // Copied after the handlers have run, so DialogResult reflects whatever they left in
            // the arguments; the setter notifies only if the value differs.
            DialogResult = e.DialogResult;
        }

        /// <summary>
        /// Close path: it makes no name check and forces the result to false before raising the
        /// event.
        /// </summary>
        private void InvokeRequestCloseDialog(RequestCloseEventArgs e)
        {
            e.DialogResult = false;
            EventHandler<RequestCloseEventArgs> handler = RequestClose;
            handler?.Invoke(this, e);

            DialogResult = e.DialogResult;
        }
    }
}
