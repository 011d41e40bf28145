/*
 * Backs the main window of a USB device configuration tool. It keeps a list of configuration files
 * and a list of connected devices, enables buttons according to which file and device are
 * selected, and starts the device operations. Each button command is bound in InitializeButtons to
 * a private method. Several operations open a separate window with its own view model, and
 * configuration reads and writes run on BackgroundWorkers that hand the USB calls back to the UI
 * dispatcher. The shared Usbcomm instance Uc holds the discovered devices and raises progress
 * events that feed CurrentProgress and ProgressBarStatusBar. A 100 ms timer keeps the time fields
 * in step with the PC clock, WMI device arrival and removal events trigger a rescan, and time zone
 * rules become per-year daylight saving tables that are sent to the device with the time.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Management;
using System.Timers;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using RECOVER.Infrastructure;
using RECOVER.Models;
using RECOVER.Views;
using MessageBox = System.Windows.Forms.MessageBox;
using Application = System.Windows.Application;
using Timer = System.Timers.Timer;
using System.Threading;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using System.Reflection;
using System.Resources;
using System.IO;

namespace RECOVER.ViewModels
{
    /// <summary>
    /// Raises RequestClose to ask its window to close, which is how ICloseable is met. CloseApp
    /// falls back to shutting down the application when no handler is attached.
    /// </summary>
    public class MainWindowViewModel : ViewModelBase, ICloseable
    {
        #region Public Fields

        /// <summary>
        /// The Usbcomm shared by device discovery, configuration read and write, time and date, and
        /// exit-bootloader calls. Its Devices collection is the source that RefreshDeviceList
        /// copies into DeviceList. A firmware upgrade uses the separate instance _fu.Uc instead.
        /// </summary>
        public Usbcomm Uc = new Usbcomm();

        #endregion
        #region Private Fields

        /// <summary>
        /// Each pair of child view model and window fields holds only the most recently opened
        /// instance. Opening the same window again replaces the references, and the earlier window
        /// stays open if it was shown non-modally.
        /// </summary>
        private PairingLuminariesViewModel _cl;
        private PairingLuminareWindow _comWindow;
        private ShowErrorsViewModel _se;
        private ShowErrorsWindow _showWindow;
        private CustomCommandViewModel _cc;
        private CustomCommandWindow _customWindow;
        private ConfigurationWindow _conWindow;
        private ConfigurationWindowViewModel _cwvm;

        private FactorySettings _facWindow;
        private FirmwareUpgradeWindow _firWindow;
        private FactorySettingsViewModel _fs;
        private FirmwareUpgradeViewModel _fu;
        private RenameViewModel _rd;
        private DeleteViewModel _dv;
        /// <summary>
        /// Created in ReadConfigDevice and set back to null by KillReadConfigBackgroundWorkter at
        /// the end of its own DoWork, so each read runs on a fresh worker.
        /// </summary>
        private BackgroundWorker _readconfig;
        private RenameWindow _renWindow;
        private DeleteWindow _delWindow;
        /// <summary>
        /// Created in SaveConfigDevice. KillSendConfigBackgroundWorkter cancels it, disposes it and
        /// clears it.
        /// </summary>
        private BackgroundWorker _sendconfig;

        /// <summary>
        /// Written by timer_Tick on a thread-pool thread every 100 ms. SystemTimeCheckedOrNot reads
        /// it to fill the time fields while UseSystemTimeChecked is set.
        /// </summary>
        private DateTime _currentDateTime;
        private TimeZone _currentTimeZone;
        private TimeSpan _currentTimeZoneOffset;

        /// <summary>
        /// A System.Timers.Timer, so Elapsed runs on a thread-pool thread and not on the UI
        /// dispatcher.
        /// </summary>
        private Timer _timer;
        /// <summary>
        /// event identification allowed?
        /// </summary>
        private bool EventIdentificationAllowed = true;
        /// <summary>
        /// Status text under the progress bar. It is cleared before and after every USB transfer
        /// and set from progress string events.
        /// </summary>
        private string _progressbarstatusbar = "";
        /// <summary>
        /// Source of the configuration file list. Its PropertyChanged events rebuild FilesList
        /// through DF_PropertyChanged.
        /// </summary>
        private DataFiles Df;
        private StructTimeZone _selectedTimeZone;
        private ObservableCollection<Files> _filesList;
        /// <summary>
        /// Worker whose DoWork only starts the two WMI device change watchers and then returns.
        /// </summary>
        public BackgroundWorker FindDevices;
        private ObservableCollection<Devices> _deviceList;
        /// <summary>
        /// Holds the thread of the latest device rescan. Each device change event that is let
        /// through replaces it.
        /// </summary>
        private Thread th;

        #endregion

        #region Private/Protected Properties

        private bool _configurationsButtonEnabled;
        private int _currentProgress;
        private bool _devicesButtonEnabled;
        private bool _enabledAdminTools;
        private bool _firmwareUpgrade;
        private bool _exitBootloaderEnabled;
        /// <summary>
        /// Set from TimeZoneInfo.Local on every clock tick while the system time is used.
        /// </summary>
        private bool _isdst;
        private string _numberofdevices;
        private bool _progressbarvisibility;
        private bool _saveconfigurationtodevicebuttonenabled;
        private Devices _selectedevice;
        private Files _selectedfiles;
        private string _systemdatetime;
        private string _systemdst;
        private string _systemtimezone;
        private bool _timeanddateenabled;
        private double _timedateday;
        private double _timedatehours;
        private double _timedateminutes;
        private double _timedatemonth;
        private double _timedateseconds;
        private double _timedateyear;

        /// <summary>
        /// Created with the view model. The setter is private, so only this class can replace the
        /// instance.
        /// </summary>
        private TopDockViewModel _topdockdata = new TopDockViewModel();
        /// <summary>
        /// Starts as true, so from the first timer tick the time fields follow the PC clock.
        /// </summary>
        private bool _useSystemTimeChecked = true;

        #endregion

        #region Public Properties
        /// <summary>
        /// Subscribed by the hosting window. When nothing is attached, CloseApp shuts down the
        /// application instead.
        /// </summary>
        public event EventHandler<EventArgs> RequestClose;
        public ICommand SendCustomButton { get; set; }
        public ICommand ClickUrl { get; set; }
        public ICommand CloseButton { get; set; }
        public ICommand CommisionLightsButton { get; set; }
        public ICommand CopyButton { get; set; }
        public ICommand DefaultDirectory { get; set; }
        public ICommand DeleteButton { get; set; }
        public ICommand EditButton { get; set; }
        public ICommand ExportButton { get; set; }
        public ICommand FactorySettingsButton { get; set; }
        public ICommand FirmwareUpdateButton { get; set; }
        public ICommand IdentifyButton { get; set; }
        public ICommand ImportButton { get; set; }
        public ICommand NewButton { get; set; }
        public ICommand ReadConfigurationFromDeviceButton { get; set; }
        public ICommand ReadTimeAndDateButton { get; set; }
        public ICommand RenameButton { get; set; }
        public ICommand SaveConfigurationToDeviceButton { get; set; }
        public ICommand SaveTimeAndDateButton { get; set; }
        public ICommand ResfreshDevicesListButton { get; set; }
        public ICommand AdminPropertiesVisisble { get; set; }
        public ICommand ExitBootloader { get; set; }
        public ICommand ShowErrors { get; set; }
        #endregion

        #region Constructors

        /// <summary>
        /// The order of calls matters. The folder check runs before DataFiles reads
        /// ConfigurationSourcePath, the commands exist before the view uses them, and the timer
        /// starts before the time zones are loaded.
        /// </summary>
        public MainWindowViewModel()
        {
            //If IsAdmin is true, then show more supervision tools
            if (GlobalVars.Admin)
            {
                // Admin tools are enabled only when GlobalVars.Admin is set. AdminPropVisible can
                // still toggle them later at run time.
                EnabledAdminTools = true;
            }

            // A missing folder shows an error and calls CloseApp. No RequestClose handler can be
            // attached while the constructor runs, so that ends in Application.Current.Shutdown.
            InitializePaths();
            InitializeButtons();
            InitializeTimer();
            InitializeFilesSearch();
            InitializeDevicesSearch();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Converting DaylightTransitionTime into DateTime with DS information
        /// </summary>
        /// <param name="transitionTime"></param>
        /// <param name="year"></param>
        /// <returns></returns>
        public static DateTime GetTransitionDate(TimeZoneInfo.TransitionTime transitionTime, int year)
        {
            // GetTransitionDate turns a TimeZoneInfo transition rule into a concrete date and time
            // in the given year; every branch adds the hour and minute of TimeOfDay.
            int targetHour = transitionTime.TimeOfDay.Hour;
            // Only the hour and minute of TimeOfDay are used, and seconds and milliseconds are
            // dropped. A rule at 01:59:59.999 therefore comes out as 01:59, and the year tables
            // later keep only the hour, 1.
            int targetMinute = transitionTime.TimeOfDay.Minute;

            // If we have a "fixed date" rule, we only need to check that
            // year, month and day are aligned
            if (transitionTime.IsFixedDateRule)
            {
                // Fixed-date rules give the month and day directly. The DateTime constructor
                // throws ArgumentOutOfRangeException if that day does not exist in the year, for
                // example 29 February in 2023.
                return new DateTime(
                    year,
                    transitionTime.Month,
                    transitionTime.Day,
                    targetHour,
                    targetMinute,
                    0);
            }

            // If we have a flexible "week" based rule, we could have two
            // different cases:
            // - If someone gave us a "Week=5", we would better consider
            //   the last one - or you might have problems using News
            //   and MaxValues
            if (transitionTime.Week == 5)
            {
                // Take the last day of the target month
                DateTime lastDayInTargetMonth = new DateTime(year, transitionTime.Month, 1);
                // First day of the month plus one month, minus one day, gives the month's last
                // day. For October 2024 this is 1 November minus one day, which is 31 October.
                lastDayInTargetMonth = lastDayInTargetMonth.AddMonths(1);
                lastDayInTargetMonth = lastDayInTargetMonth.AddDays(-1);

                // Steps back to the last matching weekday. 31 October 2024 is a Thursday, so a
                // Sunday rule stops on 27 October.
                while (lastDayInTargetMonth.DayOfWeek != transitionTime.DayOfWeek)
                {
                    lastDayInTargetMonth =
                        lastDayInTargetMonth.AddDays(-1);
                }
                // Adds the transition time to the found midnight. A 03:00 rule on 27 October 2024
                // yields 27 October 03:00.
                lastDayInTargetMonth = lastDayInTargetMonth.AddHours(targetHour);
                lastDayInTargetMonth = lastDayInTargetMonth.AddMinutes(targetMinute);
                return lastDayInTargetMonth;
            }
            // If we have Week != 5, we need to find the nth target day
            // in month, therefore let's go with an easier approach and
            // add search the day among all the days in the month
            else
            {
                // Starts from the day before the 1st, so the first one-day step in the loop lands
                // on the 1st itself.
                DateTime firstDayOfWeekInTargetMonth = new DateTime(
                    year,
                    transitionTime.Month,
                    1);

                firstDayOfWeekInTargetMonth = firstDayOfWeekInTargetMonth.AddDays(
                    -1);

                // Each pass moves one day forward and then on to the target weekday. For week 2,
                // Sunday, March 2024, the first pass goes 29 Feb to 1 Mar (Friday) and then to 3
                // Mar, and the second goes 4 Mar to 10 Mar.
                for (int weekCount = 0; weekCount < transitionTime.Week; weekCount++)
                {
                    firstDayOfWeekInTargetMonth = firstDayOfWeekInTargetMonth.AddDays(1);

                    // Without the one-day step before it, this loop would stop on the same day in
                    // every pass, because that day already matches.
                    while (firstDayOfWeekInTargetMonth.DayOfWeek != transitionTime.DayOfWeek)
                    {
                        firstDayOfWeekInTargetMonth = firstDayOfWeekInTargetMonth.AddDays(
                            1);
                    }

                }
                // Adds the rule's time of day to the nth matching weekday. A 02:00 rule gives 10
                // March 2024 02:00 in the example above.
                firstDayOfWeekInTargetMonth = firstDayOfWeekInTargetMonth.AddHours(targetHour);
                firstDayOfWeekInTargetMonth = firstDayOfWeekInTargetMonth.AddMinutes(targetMinute);
                return firstDayOfWeekInTargetMonth;
            }
        }

        /// <summary>
        /// check if device has upgradable firmware
        /// </summary>
        private void CheckDeviceFirmware()
        {
            // Any exception raised while parsing the version or showing a dialog ends in the
            // message box of the catch block.
            try
            {
                if (SelectedDevice != null)
                {
                    // Devices in bootloader mode are not checked. Their version field is not used
                    // here.
                    if (SelectedDevice.BootloaderMode == false)
                    {
                        // An empty version string skips the check, so no dialog appears.
                        if (SelectedDevice.FirmwareVersionId != "")
                        {
                            // The parsed version picks one of three bands. A value up to 1.2 asks
                            // the user to call the service hotline, a value from 1.4 on needs
                            // nothing, and a value such as 1.3 falls between and asks for a
                            // firmware update.
                            double currentFwVersionDouble = (GlobalMethods.Str2Doub(SelectedDevice.FirmwareVersionId));
                            if (currentFwVersionDouble <= 1.2)
                            {
                                CallServiceHotline();
                            }
                            else if (currentFwVersionDouble >= 1.4)
                            {
                                //From version 1.4 on, no update is needed
                            }
                            else
                            {
                                PleaseMakeUpdateFirmware();
                            }
                        }
                    }
                }
            }
            catch
            {
                // Uses a plain WinForms message box and not the MahApps dialog that the other
                // warnings use.
                System.Windows.Forms.MessageBox.Show("The firmware of this device is not compatible with the new software.");
            }
        }

        /// <summary>
        /// Calculate the range of all daylight savings adjustments from 2000 to 2059
        /// This function is needed to match the config tool with the firmware
        /// </summary>
        public static int[][] PrintAllDaylightSavingsAdjustmentDates(string id)
        {

            // FindSystemTimeZoneById throws TimeZoneNotFoundException for an id the system does
            // not know. The exception is not caught here, so it reaches the caller.
            TimeZoneInfo info = TimeZoneInfo.FindSystemTimeZoneById(id);
            TimeZoneInfo.AdjustmentRule[] rules = info.GetAdjustmentRules();

            // Each array has one slot per year from 2000 to 2059, at index year minus 2000. A zone
            // with no rule for a year keeps 0 in every slot for that year.
            int[] targetMonthStart = new int[60];
            int[] targetMonthEnd = new int[60];
            int[] targetDayOfMonthStart = new int[60];
            int[] targetDayOfMonthEnd = new int[60];
            int[] targetHourOfDayStart = new int[60];
            int[] targetHourOfDayEnd = new int[60];

            //This piece of code is being done to calculate all the adjustments from 2000 to 2059
            //What is this created for? For matching with the firmware,
            //which doesn't calculate the adjustment automatically.
            //In fact, if this piece of code hadn't worked, there might need
            //to be a extra sending from the Configtool to the firmware for matching the timezones.
            for (int yearint = 0; yearint < 60; yearint++)
            {
                // yearint 24 maps to 2024, and the last slot, 59, maps to 2059.
                int year = 2000 + yearint;
                // A rule counts only for the years its DateStart/DateEnd cover; a year no rule
                // covers keeps 0, as in a zone without daylight saving.
                for (int i = 0; i < rules.Length; i++)
                {
                    // When several rules cover the same year, later rules in the array overwrite
                    // the values written by earlier ones.
                    if (year < rules[i].DateStart.Year || year > rules[i].DateEnd.Year)
                        continue;
                    // Month numbers come from "MM" text, so "03" becomes 3. The start and end
                    // dates are computed separately, so in southern hemisphere zones the start
                    // month can be greater than the end month.
                    targetMonthStart[yearint] = Convert.ToInt32(GetTransitionDate(rules[i].DaylightTransitionStart, year).ToString("MM"));
                    targetMonthEnd[yearint] = Convert.ToInt32(GetTransitionDate(rules[i].DaylightTransitionEnd, year).ToString("MM"));

                    // Day of month from "dd". With a last-Sunday-in-March rule, 2024 gives 31 and
                    // 2025 gives 30.
                    targetDayOfMonthStart[yearint] = Convert.ToInt32(GetTransitionDate(rules[i].DaylightTransitionStart, year).ToString("dd"));
                    targetDayOfMonthEnd[yearint] = Convert.ToInt32(GetTransitionDate(rules[i].DaylightTransitionEnd, year).ToString("dd"));

                    // The "HH" format is the 24-hour clock: 02:00 yields 2, 14:00 yields 14 and
                    // midnight yields 0.
                    targetHourOfDayStart[yearint] = Convert.ToInt32(GetTransitionDate(rules[i].DaylightTransitionStart, year).ToString("HH"));
                    targetHourOfDayEnd[yearint] = Convert.ToInt32(GetTransitionDate(rules[i].DaylightTransitionEnd, year).ToString("HH"));
                }
            }

            // Row order is month start, month end, day start, day end, hour start, hour end, each
            // 60 entries long. SaveTdDevice passes this layout unchanged to Uc.GetTimeAndDate.
            int[][] dsTinfo = new int[6][];

            dsTinfo[0] = targetMonthStart;
            dsTinfo[1] = targetMonthEnd;
            dsTinfo[2] = targetDayOfMonthStart;
            dsTinfo[3] = targetDayOfMonthEnd;
            dsTinfo[4] = targetHourOfDayStart;
            dsTinfo[5] = targetHourOfDayEnd;

            return dsTinfo;
        }

        /// <summary>
        /// Closes the application.
        /// </summary>
        private void CloseApp()
        {
            // The handler is copied to a local before the null check, so a subscriber removed
            // between the check and the call cannot cause a null invocation.
            EventHandler<EventArgs> handler = RequestClose;
            if (handler != null)
                handler(this, EventArgs.Empty);
            else
                Application.Current.Shutdown();
        }

        /// <summary>
        /// Action that executes when CommisionLights button is pressed
        /// </summary>
        private void CommisionLights()
        {
            // Like the other device actions, this does nothing without a selected device that has
            // a device path.
            if (SelectedDevice == null)
            {
                return;
            }

            if (SelectedDevice.DevicePath == null)
            {
                return;
            }

            // The pairing window only gets the device path and opens non-modally, so the main
            // window stays usable while it is open.
            _cl = new PairingLuminariesViewModel();
            _cl.DevicePath = SelectedDevice.DevicePath;
            _comWindow = new PairingLuminareWindow { DataContext = _cl };
            _comWindow.Show();
        }

        /// <summary>
        /// Copies configuration and is called to copy a selected file or new configuration
        /// </summary>
        private async void CopyConfiguration()
        {
            //Status of file copying
            string filesourcename = SelectedFiles.OnlyNameWithoutExtension;
            string filessourcepath = GlobalVars.ConfigurationSourcePath;

            //Sending to method
            bool success = Df.CopyConfiguration(filesourcename, filessourcepath);
            // Only a failed copy gives feedback. On success the list refreshes through DataFiles'
            // PropertyChanged, if DataFiles raises it.
            if (!success)
            {
                // Dialog text is looked up in the RECOVER.Languages.Language resources for the
                // current UI culture, so changing a key here needs the same key in the resource
                // files.
                System.Resources.ResourceManager rm = new System.Resources.ResourceManager("RECOVER.Languages.Language", Assembly.GetExecutingAssembly());
                string title = rm.GetString("Error", TranslationSource.Instance.CurrentCulture);
                string message = rm.GetString("ErrorOccuredWhileCopying", TranslationSource.Instance.CurrentCulture);
                // Shows the dialog on the first open MetroWindow. If no such window is open, the
                // error is not shown at all.
                var window = Application.Current.Windows.OfType<MetroWindow>().FirstOrDefault();
                if (window != null) await MahApps.Metro.Controls.Dialogs.DialogManager.ShowMessageAsync(window, title, message, MessageDialogStyle.Affirmative, null);
            }
        }

        /// <summary>
        /// Deletes selected configuration
        /// </summary>
        private async void DeleteConfiguration()
        {
            // Without a selected file the confirmation dialog is never opened.
            if (SelectedFiles == null)
            {
                return;
            }
            // A new DeleteViewModel is created for each delete, so its DialogResult always
            // reflects only this confirmation.
            _dv = new DeleteViewModel();
            _delWindow = new DeleteWindow();
            _delWindow.DataContext = _dv;
            // ShowDialog blocks until the confirmation window closes, so DialogResult is set by
            // the time it is read below.
            _delWindow.ShowDialog();

            // A dialog closed without a result (null) and an explicit false both cancel the
            // delete.
            if (!_dv.DialogResult.HasValue) return;
            if (_dv.DialogResult.Value == false) return;

            // Uses the full file name with its extension, while CopyConfiguration passes the name
            // without it.
            string filename = SelectedFiles.FileName;
            string filepath = GlobalVars.ConfigurationSourcePath;
            bool success = Df.DeleteFile(filename, filepath);
            if (!success)
            {
                System.Resources.ResourceManager rm = new System.Resources.ResourceManager("RECOVER.Languages.Language", Assembly.GetExecutingAssembly());
                string title = rm.GetString("Error", TranslationSource.Instance.CurrentCulture);
                string message = rm.GetString("ErrorOccuredWhileDeletingFile", TranslationSource.Instance.CurrentCulture);
                var window = Application.Current.Windows.OfType<MetroWindow>().FirstOrDefault();
                if (window != null) await MahApps.Metro.Controls.Dialogs.DialogManager.ShowMessageAsync(window, title, message, MessageDialogStyle.Affirmative, null);
            }
        }

        /// <summary>
        /// Edits configuration
        /// </summary>
        private void EditConfiguration()
        {
            // The selected file's name is passed as the profile name and IsNewProfile is false, so
            // Load reads the existing file from ConfigurationSourcePath.
            _cwvm = new ConfigurationWindowViewModel
            {
                IsNewProfile = false,
                ConfigurationProfilePath = GlobalVars.ConfigurationSourcePath,
                ConfigurationFilesSourcePath = GlobalVars.ConfigurationSourcePath,
                ConfigurationProfileName = SelectedFiles.FileName
            };
            // Load runs before the window is shown, so the window opens with the file's contents.
            _cwvm.Load();

            // Set after Load, so the editable name shows "Office.xml" as "Office" even if Load set
            // NameConfiguration.
            _cwvm.NameConfiguration = Path.GetFileNameWithoutExtension(SelectedFiles.FileName);

            _conWindow = new ConfigurationWindow { DataContext = _cwvm };
            // Opened non-modally, so several configurations can be edited at the same time.
            _conWindow.Show();
        }

        /// <summary>
        /// Determines which buttons should be visible to the app user
        /// </summary>
        private void EnableDisableButtons()
        {
            // The buttons depend on four cases: neither selected, device only, file only, or both.
            // When the device is in bootloader mode, only the firmware upgrade and exit bootloader
            // buttons are turned on.
            if ((SelectedDevice == null) && (SelectedFiles == null))
            {
                // no device, no file selected, disable button on everything
                // Firmware Update Button
                FirmwareUpgrade = false;
                // Devices Button
                DevicesButtonEnabled = false;
                // Time&Date Button
                TimeandDateEnabled = false;
                // SaveConfiguration Button
                SaveConfigurationToDeviceButtonEnabled = false;
                // Exit Bootloader Button
                ExitBootloaderEnabled = false;
                // Configurations Button
                ConfigurationsButtonEnabled = false;
            }
            else if ((SelectedDevice != null) && (SelectedFiles == null))
            {
                // device selected, but no file, basic enable
                // wait for configuration selection, so no send config possible
                ConfigurationsButtonEnabled = false;
                // Sending a configuration needs a file, so it stays disabled in this case.
                SaveConfigurationToDeviceButtonEnabled = false;

                // In bootloader mode only the firmware upgrade and exit bootloader buttons are
                // turned on.
                if (SelectedDevice.BootloaderMode)
                {
                    FirmwareUpgrade = true;
                    DevicesButtonEnabled = false;
                    TimeandDateEnabled = false;
                    SaveConfigurationToDeviceButtonEnabled = false;
                    ExitBootloaderEnabled = true;
                }
                else
                {
                    FirmwareUpgrade = true;
                    DevicesButtonEnabled = true;
                    ExitBootloaderEnabled = false;
                    TimeandDateEnabled = true;

                    if (SelectedFiles != null)
                    {
                        SaveConfigurationToDeviceButtonEnabled = true;
                    }
                }
            }
            else if ((SelectedDevice == null) && (SelectedFiles != null))
            {
                // file is selected, but no device
                // disable evertyhing that should not be done without device
                FirmwareUpgrade = false;
                // Without a device only the configuration buttons work, since every other action
                // talks to hardware.
                DevicesButtonEnabled = false;
                TimeandDateEnabled = false;
                SaveConfigurationToDeviceButtonEnabled = false;
                ExitBootloaderEnabled = false;
                ConfigurationsButtonEnabled = true;
            }
            else
            {
                // file and device is selected, everything okay
                ConfigurationsButtonEnabled = true;
                // With both selected, sending the configuration is allowed only when the device is
                // not in bootloader mode.
                if (SelectedDevice.BootloaderMode)
                {
                    FirmwareUpgrade = true;
                    DevicesButtonEnabled = false;
                    TimeandDateEnabled = false;
                    SaveConfigurationToDeviceButtonEnabled = false;
                    ExitBootloaderEnabled = true;
                }
                else
                {
                    FirmwareUpgrade = true;
                    DevicesButtonEnabled = true;
                    ExitBootloaderEnabled = false;
                    TimeandDateEnabled = true;
                    SaveConfigurationToDeviceButtonEnabled = true;
                }
            }
        }

        /// <summary>
        /// Error that is displayed if the device's firmware is too old
        /// </summary>
        private async void CallServiceHotline()
        {
            // Shown for firmware versions up to 1.2 by CheckDeviceFirmware. It uses the same
            // resource and first-MetroWindow lookup as the error dialogs.
            System.Resources.ResourceManager rm = new System.Resources.ResourceManager("RECOVER.Languages.Language", Assembly.GetExecutingAssembly());
            string title = rm.GetString("WarningCallServiceHotline", TranslationSource.Instance.CurrentCulture);
            string message = rm.GetString("ErrorFirmwareVersionOldServiceHotline", TranslationSource.Instance.CurrentCulture);
            var window = Application.Current.Windows.OfType<MetroWindow>().FirstOrDefault();
            if (window != null) await MahApps.Metro.Controls.Dialogs.DialogManager.ShowMessageAsync(window, title, message, MessageDialogStyle.Affirmative, null);
        }

        /// <summary>
        /// Error dialog that is displayed when firmware is too old
        /// </summary>
        private async void PleaseMakeUpdateFirmware()
        {
            // Shown for versions above 1.2 and below 1.4.
            System.Resources.ResourceManager rm = new System.Resources.ResourceManager("RECOVER.Languages.Language", Assembly.GetExecutingAssembly());
            string title = rm.GetString("Warning", TranslationSource.Instance.CurrentCulture);
            string message = rm.GetString("ErrorFirmwareVersionOld", TranslationSource.Instance.CurrentCulture);
            var window = Application.Current.Windows.OfType<MetroWindow>().FirstOrDefault();
            if (window != null) await MahApps.Metro.Controls.Dialogs.DialogManager.ShowMessageAsync(window, title, message, MessageDialogStyle.Affirmative, null);
        }

        /// <summary>
        /// Exports configuration with the file selection window
        /// </summary>
        private async void ExportConfiguration()
        {
            //Status of file copying
            bool success = false;
            // With no selected file, success stays false and the export error dialog is shown.
            if (SelectedFiles != null)
            {
                // Plain string concatenation, so FilePath must already end with a directory
                // separator. A FilePath of "C:\cfg\" with "a.xml" gives "C:\cfg\a.xml".
                string filesourcepath = SelectedFiles.FilePath + SelectedFiles.FileName;
                success = Df.ExportFile(filesourcepath, TypeOfFile.Configuration);
            }

            if (!success)
            {
                System.Resources.ResourceManager rm = new System.Resources.ResourceManager("RECOVER.Languages.Language", Assembly.GetExecutingAssembly());
                string title = rm.GetString("Error", TranslationSource.Instance.CurrentCulture);
                string message = rm.GetString("ErrorOccuredWhenExportingFiles", TranslationSource.Instance.CurrentCulture);
                var window = Application.Current.Windows.OfType<MetroWindow>().FirstOrDefault();
                if (window != null) await MahApps.Metro.Controls.Dialogs.DialogManager.ShowMessageAsync(window, title, message, MessageDialogStyle.Affirmative, null);
            }
        }

        /// <summary>
        /// Restores factory settings from the device
        /// </summary>
        private void FactorySettingsDevice()
        {
            // Needs a selected device with a device path, like the other device actions.
            if (SelectedDevice == null)
            {
                return;
            }

            if (SelectedDevice.DevicePath == null)
            {
                return;
            }

            _fs = new FactorySettingsViewModel();
            _fs.DevicePath = SelectedDevice.DevicePath;
            _facWindow = new FactorySettings { DataContext = _fs };
            // Modal, so the rescan below runs only after the factory settings window closes.
            _facWindow.ShowDialog();
            // The device is rescanned whatever the dialog result was. FindDevices reads the
            // hardware, and RefreshDeviceList then copies Uc.Devices into DeviceList.
            Uc.FindDevices();
            RefreshDeviceList();
        }

        /// <summary>
        /// Occures when some files are missing in the Configuration folder
        /// </summary>
        private void FileMissingClose()
        {
            // Blocks until the user clicks OK and then closes the application.
            MessageBox.Show("Some files are missing, please reinstall RECOVER Config Tool", "Error While Loading", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            CloseApp();
        }

        /// <summary>
        /// Firmware updater action
        /// </summary>
        private void FirmwareUpdateDevice()
        {
            // Nothing happens without a selection. A selected device without a path is skipped by
            // the check below.
            if (SelectedDevice == null)
            {
                return;
            }

            // The progress bar is shown and the configuration buttons are disabled for the whole
            // time the upgrade window is open.
            if (SelectedDevice.DevicePath != null)
            {
                //Start transfer, set visibility, disable button
                UsbTransferStartTransfer();

                //Bind Progressbar value to Current Progress of the Update
                //Update tasks and add to MethodInvoker -> Gets executed in main thread
                MethodInvoker progressUpdater = new MethodInvoker(() => CurrentProgress = _fu.Uc.ReportProgress);

                // The upgrade uses its own Usbcomm on _fu, so its progress is routed through
                // RefreshCurrentProgressFirmware, which reads _fu.Uc and not the shared Uc.
                _fu = new FirmwareUpgradeViewModel();
                _fu.Uc.UpdateReportProgress += RefreshCurrentProgressFirmware;
                _fu.Uc.UpdateReportProgressString += RefreshCurrentProgressString;
                // Passes the whole Devices object, not just the path, to the upgrade view model.
                _fu.Device = SelectedDevice;
                _firWindow = new FirmwareUpgradeWindow { DataContext = _fu };
                // ShowDialog blocks this method until the upgrade window closes, so the clean-up
                // below runs after the upgrade has finished or been aborted.
                _firWindow.ShowDialog();


                //Refresh list of devices after closing window(-> redo detection of devices)
                RefreshDeviceList();

                //Tidy up
                UsbTransferWorkerComplete();
                // UsbTransferWorkerComplete already calls EnableDisableButtons, so this second
                // call gives the same result.
                EnableDisableButtons();
            }
        }

        /// <summary>
        /// Imports configuration and is called to import a selected file or new configuration
        /// </summary>
        private async void ImportConfiguration()
        {
            // DataFiles shows its own file choice and copies the file into
            // ConfigurationSourcePath. A false return, for any reason, shows the import error
            // dialog.
            bool success = Df.ImportFile(GlobalVars.ConfigurationSourcePath, TypeOfFile.Configuration);

            //Status of import

            if (!success)
            {
                System.Resources.ResourceManager rm = new System.Resources.ResourceManager("RECOVER.Languages.Language", Assembly.GetExecutingAssembly());
                string title = rm.GetString("Error", TranslationSource.Instance.CurrentCulture);
                string message = rm.GetString("ErrorOccuredWhileImportingFiles", TranslationSource.Instance.CurrentCulture);
                var window = Application.Current.Windows.OfType<MetroWindow>().FirstOrDefault();
                if (window != null) await MahApps.Metro.Controls.Dialogs.DialogManager.ShowMessageAsync(window, title, message, MessageDialogStyle.Affirmative, null);
            }
        }

        /// <summary>
        /// Action that executes after selection of a button
        /// </summary>
        private void InitializeButtons()
        {
            //RenameDevice
            RenameButton = new RelayCommand(param => RenameDevice());

            //FirmwareUpdate
            FirmwareUpdateButton = new RelayCommand(param => FirmwareUpdateDevice());

            //Factory Settings
            FactorySettingsButton = new RelayCommand(param => FactorySettingsDevice());

            //CommisionLights
            CommisionLightsButton = new RelayCommand(param => CommisionLights());

            //Refresh devices list
            ResfreshDevicesListButton = new RelayCommand(param => RefreshDeviceListWithDeviceReading());

            //Show admin tools
            AdminPropertiesVisisble = new RelayCommand(param => AdminPropVisible());

            //Exit bootloader
            ExitBootloader = new RelayCommand(param => ExitBootloaderMode());

            //ShowErrors
            ShowErrors = new RelayCommand(param => ShowErrorsOnDevice());

            //Custom Command
            SendCustomButton = new RelayCommand(param => SendCustomCommand());

            //--Time and date--//
            //Read&Send config
            ReadConfigurationFromDeviceButton = new RelayCommand(param => ReadConfigDevice());
            // Sending a configuration is the only file-to-device transfer. It runs on a
            // BackgroundWorker, while the time and date commands run directly on the UI thread.
            SaveConfigurationToDeviceButton = new RelayCommand(param => SaveConfigDevice());
            //Read&Send time and date
            ReadTimeAndDateButton = new RelayCommand(param => ReadTdDevice());
            // Sends the values in the time and date fields, plus the daylight saving tables of
            // SelectedTimeZone.
            SaveTimeAndDateButton = new RelayCommand(param => SaveTdDevice());

            //--file operations--//
            //New profile
            NewButton = new RelayCommand(param => NewConfiguration());
            //Edit profile
            EditButton = new RelayCommand(param => EditConfiguration());
            //Copy profile
            CopyButton = new RelayCommand(param => CopyConfiguration());
            //Delete profile
            DeleteButton = new RelayCommand(param => DeleteConfiguration());
            //Import profile
            ImportButton = new RelayCommand(param => ImportConfiguration());
            //Export profile
            ExportButton = new RelayCommand(param => ExportConfiguration());

            //Close the application
            CloseButton = new RelayCommand(param => CloseApp());
        }

        /// <summary>
        /// Initializer for folder paths
        /// </summary>
        private void InitializePaths()
        {
            //if file/folder does not exist, then close application
            if (!Directory.Exists(GlobalVars.ResourceSourcePath))
            {
                // The three checks are independent. If two folders are missing, the message box is
                // shown twice.
                FileMissingClose();
            }
            //if file/folder does not exist, then close application
            if (!Directory.Exists(GlobalVars.ConfigurationSourcePath))
            {
                FileMissingClose();
            }
            //if file/folder does not exist, then close application
            if (!Directory.Exists(GlobalVars.ProfileSourcePath))
            {
                FileMissingClose();
            }
        }

        /// <summary>
        /// Kills the config backgroundworker
        /// </summary>
        private void KillReadConfigBackgroundWorkter()
        {
            // Clearing the field lets the next ReadConfigDevice create a fresh worker.
            _readconfig.Dispose();
            _readconfig = null;
        }

        /// <summary>
        /// Kills the running background worker task thread of write config to device method
        /// </summary>
        private void KillSendConfigBackgroundWorkter()
        {
            // CancelAsync requires WorkerSupportsCancellation, which SaveConfigDevice sets.
            // Without it, BackgroundWorker throws InvalidOperationException.
            _sendconfig.CancelAsync();
            _sendconfig.Dispose();
            _sendconfig = null;
        }

        /// <summary>
        /// Configs a new profile
        /// </summary>
        private void NewConfiguration()
        {
            // A new profile gets no file name. Load is called with ConfigurationProfileName null
            // and IsNewProfile true.
            _cwvm = new ConfigurationWindowViewModel
            {    
                IsNewProfile = true,
                ConfigurationProfilePath = GlobalVars.ConfigurationSourcePath,
                ConfigurationFilesSourcePath = GlobalVars.ConfigurationSourcePath,
                ConfigurationProfileName = null
            };
            _cwvm.Load();

            _conWindow = new ConfigurationWindow { DataContext = _cwvm };
            // Non-modal, like EditConfiguration.
            _conWindow.Show();
        }

        /// <summary>
        /// Runs on the BackgroundWorker thread. Every step that touches the device or the UI is
        /// sent to the UI dispatcher.
        /// </summary>
        private void readconfig_dowork(object sender, DoWorkEventArgs e)
        {
            //Update tasks and add to MethodInvoker -> Gets executed in main thread

            Uc.UpdateReportProgress += RefreshCurrentProgress;
            Uc.UpdateReportProgressString += RefreshCurrentProgressString;

            // The read configuration is saved as a new file in the configuration folder.
            string filepath = GlobalVars.ConfigurationSourcePath;
            // Time-stamped name. A read at 14:25:30 on 15 March 2024 gives "Readed Config from
            // Device - 20240315 - 142530", so repeated reads do not overwrite each other.
            string filename = "Readed Config from Device - " + DateTime.Now.ToString("yyyyMMdd") + " - " + DateTime.Now.ToString("HHmmss");
            bool success = false;
            //Send Config to Device
            System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                // Dispatcher.Invoke is synchronous, so the worker waits here and success holds the
                // USB result when it is tested below. SelectedDevice is read on the UI thread at
                // that moment.
                success = Uc.ReadDataFromUsbDevice(SelectedDevice.DevicePath, filepath, filename, SelectedDevice.FirmwareVersionId);
            }));

            // The result dialog is built on the worker thread, and only the ShowMessageAsync call
            // is sent to the dispatcher.
            System.Resources.ResourceManager rm = new System.Resources.ResourceManager("RECOVER.Languages.Language", Assembly.GetExecutingAssembly());

            if (success)
            {
                string title = rm.GetString("Succeeded", TranslationSource.Instance.CurrentCulture);
                string message = rm.GetString("SuccessfulReadedConfigurationInfos", TranslationSource.Instance.CurrentCulture);
                System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    // Unlike the other dialogs, this one uses Application.Current.MainWindow. The
                    // dialog task is not awaited, so the worker goes on at once.
                    MetroWindow window = Application.Current.MainWindow as MetroWindow;
                    if (window != null) DialogManager.ShowMessageAsync(window, title, message);
                }));
                    
            }
            else
            {
                string title = rm.GetString("Error", TranslationSource.Instance.CurrentCulture);
                string message = rm.GetString("ReadingOfConfigurationFail", TranslationSource.Instance.CurrentCulture);
                System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    MetroWindow window = Application.Current.MainWindow as MetroWindow;
                    if (window != null) DialogManager.ShowMessageAsync(window, title, message);
                }));
            }
            // Runs at the end of DoWork itself, before RunWorkerCompleted resets the progress UI.
            KillReadConfigBackgroundWorkter();
        }

        /// <summary>
        /// Reads the configuration from the device
        /// </summary>
        private void Readconfig_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // BackgroundWorker raises this on the thread that called RunWorkerAsync, here the UI
            // thread, so the button and progress properties can be set directly.
            UsbTransferWorkerComplete();
        }

        /// <summary>
        /// Reads device configuration using the Usbcomm class
        /// </summary>
        private void ReadConfigDevice()
        {
            //Update tasks and add to MethodInvoker -> Gets executed in main thread
            MethodInvoker progressUpdater = new MethodInvoker(() => CurrentProgress = Uc.ReportProgress);

            //Start transfer, set visibility, disable button
            UsbTransferStartTransfer();
            // A new worker is created for every read. The DoWork handler clears the field again
            // when it finishes.
            _readconfig = new BackgroundWorker();

            //On dowork
            _readconfig.DoWork += readconfig_dowork;
            //After all work has done
            _readconfig.RunWorkerCompleted += Readconfig_RunWorkerCompleted;
            //Report Progress
            _readconfig.WorkerReportsProgress = true;
            
            // The 360000 argument reaches readconfig_dowork as e.Argument.
            _readconfig.RunWorkerAsync(360000);
        }

        /// <summary>
        /// Reads the device time and date from the device
        /// </summary>
        private async void ReadTdDevice()
        {
            //Update tasks and add to MethodInvoker -> Gets executed in main thread
            MethodInvoker progressUpdater = new MethodInvoker(() => CurrentProgress = Uc.ReportProgress);

            //Start transfer, set visibility, disable button
            UsbTransferStartTransfer();
            // Unchecking system time stops the 100 ms timer through SystemTimeCheckedOrNot, so the
            // clock ticks cannot overwrite the values read from the device.
            UseSystemTimeChecked = false;

            Uc.UpdateReportProgress += RefreshCurrentProgress;
            Uc.UpdateReportProgressString += RefreshCurrentProgressString;

            // In Read mode no time or tables are sent (both are null), and the device values come
            // back in the out parameters.
            int[][] readedDsTinfos = null;
            string[] readedtimeanddate;
            var success = Uc.GetTimeAndDate(UsbInstanceRecoverMaster.Read, SelectedDevice.DevicePath, null, null, out readedtimeanddate, out readedDsTinfos);

            System.Resources.ResourceManager rm = new System.Resources.ResourceManager("RECOVER.Languages.Language", Assembly.GetExecutingAssembly());
            // A null array or a false result both lead to the failure dialog, and the fields keep
            // their values.
            if (readedtimeanddate == null || success == false)
            {
                string title = rm.GetString("SuccessfulyReadedInfos", TranslationSource.Instance.CurrentCulture);
                string message = rm.GetString("NotSuccessfulReadedConfigurationInfos", TranslationSource.Instance.CurrentCulture);
                var window = Application.Current.Windows.OfType<MetroWindow>().FirstOrDefault();
                if (window != null) await MahApps.Metro.Controls.Dialogs.DialogManager.ShowMessageAsync(window, title, message, MessageDialogStyle.Affirmative, null);
            }
            else
            {
                // The device returns a two-digit year offset. "24" becomes 24 + 2000 = 2024.
                TimeDateYear = GlobalMethods.Str2Doub((Convert.ToInt32(readedtimeanddate[0]) + 2000).ToString());
                // Elements 1 to 5 are month, day, hours, minutes and seconds, in that order.
                TimeDateMonth = Convert.ToDouble(readedtimeanddate[1]);
                TimeDateDay = Convert.ToDouble(readedtimeanddate[2]);
                TimeDateHours = Convert.ToDouble(readedtimeanddate[3]);
                TimeDateMinutes = Convert.ToDouble(readedtimeanddate[4]);
                TimeDateSeconds = Convert.ToDouble(readedtimeanddate[5]);

                string title = rm.GetString("SuccessfulyReadedInfos", TranslationSource.Instance.CurrentCulture);
                string message = rm.GetString("SuccessfulReadedConfigurationInfos", TranslationSource.Instance.CurrentCulture);
                var window = Application.Current.Windows.OfType<MetroWindow>().FirstOrDefault();
                if (window != null) await MahApps.Metro.Controls.Dialogs.DialogManager.ShowMessageAsync(window, title, message, MessageDialogStyle.Affirmative, null);
            }

            //Tidy up
            UsbTransferWorkerComplete();
        }

        /// <summary>
        /// Renames the device
        /// </summary>
        private void RenameDevice()
        {
            if (SelectedDevice == null)
            {
                return;
            }

            if (SelectedDevice.DevicePath == null)
            {
                return;
            }
            _rd = new RenameViewModel();
            _rd.DevicePath = SelectedDevice.DevicePath;
            _renWindow = new RenameWindow { DataContext = _rd };
            _renWindow.ShowDialog();

            // Only an explicit false cancels. A window closed with a null DialogResult still leads
            // to the rescan below.
            if (_rd.DialogResult.HasValue)
            {
                if (_rd.DialogResult.Value == false) return;
            }

            // Rescans so the list shows the name just written to the device.
            Uc.FindDevices();
            RefreshDeviceList();
        }

        /// <summary>
        /// Sends the configuration to the device
        /// </summary>
        private void SaveConfigDevice()
        {
             //Update tasks and add to MethodInvoker -> Gets executed in main thread
            MethodInvoker progressUpdater = new MethodInvoker(() => CurrentProgress = Uc.ReportProgress);

            //Start transfer, set visibility, disable button
            UsbTransferStartTransfer();
            // A new worker per send. Cancellation support is switched on because
            // KillSendConfigBackgroundWorkter calls CancelAsync.
            _sendconfig = new BackgroundWorker();

            //On dowork
            _sendconfig.DoWork += sendconfig_dowork;
            //After all work has done
            _sendconfig.RunWorkerCompleted += Sendconfig_RunWorkerCompleted;
            //Report Progress
            _sendconfig.WorkerReportsProgress = true;
            //Support Cancellation
            _sendconfig.WorkerSupportsCancellation = true;

            _sendconfig.RunWorkerAsync(360000);
        }

        /// <summary>
        /// Saves the device time to the device
        /// </summary>
        private async void SaveTdDevice()
        {
            //Update tasks and add to MethodInvoker -> Gets executed in main thread
            MethodInvoker progressUpdater = new MethodInvoker(() => CurrentProgress = Uc.ReportProgress);

            //Start transfer, set visibility, disable button
            UsbTransferStartTransfer();

            // Runs synchronously on the UI thread. Only the dialogs are awaited.
            Uc.UpdateReportProgress += RefreshCurrentProgress;
            Uc.UpdateReportProgressString += RefreshCurrentProgressString;

            System.Resources.ResourceManager rm = new System.Resources.ResourceManager("RECOVER.Languages.Language", Assembly.GetExecutingAssembly());
            //Test all ints if parseable
            var test1 = TimeDateYear;
            var test2 = TimeDateMonth;
            var test3 = TimeDateDay;
            var test4 = TimeDateHours;
            var test5 = TimeDateMinutes;
            var test6 = TimeDateSeconds;

            //Test if all ints not null, allow sending then
            bool testifnull = true;

            if (testifnull)
            {
                //Transfer ints from topindock to string array
                string[] inputetmessage = new string[0x06];
                // The doubles convert to text without decimals for whole values, so 3.0 becomes
                // "3".
                inputetmessage[0] = TimeDateYear.ToString();
                inputetmessage[1] = TimeDateMonth.ToString();
                inputetmessage[2] = TimeDateDay.ToString();
                inputetmessage[3] = TimeDateHours.ToString();
                inputetmessage[4] = TimeDateMinutes.ToString();
                inputetmessage[5] = TimeDateSeconds.ToString();

                //Detect if all input-strings are accepted as int
                bool[] inputetmessagebool = new bool[0x06];

                // These strings feed only the IsTextAllowed check. The values sent to the device
                // are built again below without the padding.
                for (int i = 0; i < 6; i++)
                {
                    //This if-clause is used to put the "0" in front of a one-digit month
                    if (inputetmessage[i].Length == 1) 
                    {
                        // Pads one-digit values, so month "3" becomes "03" and second "7" becomes
                        // "07".
                        inputetmessage[i] = "0" + inputetmessage[i];
                    }
                    if (i == 0)
                    {
                        // The year is overwritten after the padding step, so 2024 becomes "24" and
                        // 2005 becomes "5".
                        inputetmessage[i] = (Convert.ToInt32(TimeDateYear) - 2000).ToString();
                    }
                    // Each of the six strings must pass GlobalMethods.IsTextAllowed.
                    inputetmessagebool[i] = GlobalMethods.IsTextAllowed(inputetmessage[i]);
                }

                // allowcontinue is true when any field failed the check, so the send goes ahead
                // only when it is false.
                bool allowcontinue = inputetmessagebool.Contains(false);

                // Computed for the selected zone before validation ends, and sent to the device
                // together with the time.
                int[][] dsTinfos = PrintAllDaylightSavingsAdjustmentDates(SelectedTimeZone.TimeZoneId);

                if (!allowcontinue)
                {
                    // The two-digit year offset sent to the device. 2024 gives "24".
                    string secondHalf = (Convert.ToInt32(TimeDateYear) - 2000).ToString();
                    int weekday = 0;
                    try
                    {
                        // Building the DateTime also checks the date. 30 February throws
                        // ArgumentOutOfRangeException and is caught below.
                        DateTime dateValue = new DateTime(Convert.ToInt32(TimeDateYear), Convert.ToInt32(TimeDateMonth), Convert.ToInt32(TimeDateDay));
                        // DayOfWeek counts from Sunday as 0 to Saturday as 6. 15 March 2024 is a
                        // Friday, so it gives 5.
                        weekday = (int)dateValue.DayOfWeek;
                    }
                    catch (ArgumentOutOfRangeException)
                    {
                        string title1 = rm.GetString("SomethingWentWrong", TranslationSource.Instance.CurrentCulture);
                        string message1 = rm.GetString("PleaseEnterValidDate", TranslationSource.Instance.CurrentCulture);
                        var window1 = Application.Current.Windows.OfType<MetroWindow>().FirstOrDefault();
                        if (window1 != null) await MahApps.Metro.Controls.Dialogs.DialogManager.ShowMessageAsync(window1, title1, message1, MessageDialogStyle.Affirmative, null);
                        // Resets the progress UI before the early return, because the tidy-up at
                        // the end of the method is skipped.
                        UsbTransferWorkerComplete();
                        return;
                    }

                    // Seven fields are sent: year offset, month, day, hours, minutes, seconds,
                    // weekday. For 15 March 2024 14:05:09 they are "24","3","15","14","5","9","5",
                    // with no leading zeros.
                    string[] timeanddate = { secondHalf, TimeDateMonth.ToString(), TimeDateDay.ToString(), TimeDateHours.ToString(), TimeDateMinutes.ToString(), TimeDateSeconds.ToString(), weekday.ToString() };
                    int[][] readedDsTinfos;
                    string[] readedtimeanddate;
                    // In Write mode the out values are returned but not used here. Only the
                    // success flag picks the dialog.
                    var success = Uc.GetTimeAndDate(UsbInstanceRecoverMaster.Write, SelectedDevice.DevicePath, timeanddate, dsTinfos, out readedtimeanddate, out readedDsTinfos);

                    if (success)
                    {
                        string title = rm.GetString("SuccessfulSavedInfos", TranslationSource.Instance.CurrentCulture);
                        string message = rm.GetString("SuccessfulSavedTimeAndDateInfosToTheDevice", TranslationSource.Instance.CurrentCulture);
                        var window = Application.Current.Windows.OfType<MetroWindow>().FirstOrDefault();
                        if (window != null) await MahApps.Metro.Controls.Dialogs.DialogManager.ShowMessageAsync(window, title, message, MessageDialogStyle.Affirmative, null);
                    }
                    else
                    {
                        string title = rm.GetString("SomethingWentWrong", TranslationSource.Instance.CurrentCulture);
                        string message = rm.GetString("PleaseCheckYourDeviceAndTryAgain", TranslationSource.Instance.CurrentCulture);
                        var window = Application.Current.Windows.OfType<MetroWindow>().FirstOrDefault();
                        if (window != null) await MahApps.Metro.Controls.Dialogs.DialogManager.ShowMessageAsync(window, title, message, MessageDialogStyle.Affirmative, null);
                    }
                }
                else
                {
                    // Shown when any of the six fields failed IsTextAllowed. Nothing is sent.
                    string title = rm.GetString("WrongInput", TranslationSource.Instance.CurrentCulture);
                    string message = rm.GetString("CheckInputetCharacters", TranslationSource.Instance.CurrentCulture);
                    var window = Application.Current.Windows.OfType<MetroWindow>().FirstOrDefault();
                    if (window != null) await MahApps.Metro.Controls.Dialogs.DialogManager.ShowMessageAsync(window, title, message, MessageDialogStyle.Affirmative, null);
                }
            }
            else
            {
                string title = rm.GetString("SomethingMissing", TranslationSource.Instance.CurrentCulture);
                string message = rm.GetString("CheckInputetCharacters", TranslationSource.Instance.CurrentCulture);
                var window = Application.Current.Windows.OfType<MetroWindow>().FirstOrDefault();
                if (window != null) await MahApps.Metro.Controls.Dialogs.DialogManager.ShowMessageAsync(window, title, message, MessageDialogStyle.Affirmative, null);
            }

            //Tidy up
            UsbTransferWorkerComplete();
        }

        /// <summary>
        /// Worker for saving configuration to device
        /// </summary>
        private void sendconfig_dowork(object sender, DoWorkEventArgs e)
        {
            //Update tasks and add to MethodInvoker -> Gets executed in main thread
            Uc.UpdateReportProgress += RefreshCurrentProgress;
            // Runs on the BackgroundWorker thread, like readconfig_dowork.
            Uc.UpdateReportProgressString += RefreshCurrentProgressString;

            // A selected file with a null name skips the whole send. RunWorkerCompleted still
            // resets the UI.
            if (SelectedFiles.FileName != null)
            {
                string filename = SelectedFiles.FileName;
                string filepath = GlobalVars.ConfigurationSourcePath;
                bool success = false;
                bool invalidVersions = false;

                System.Resources.ResourceManager rm = new System.Resources.ResourceManager("RECOVER.Languages.Language", Assembly.GetExecutingAssembly());

                //Check versions and send config to device
                System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    string title;
                    string message;

                    // Reads the version tag stored in the configuration file. Only "v3" and "v4"
                    // are accepted by the switch below.
                    string selectedconfigversion = Xmlimpexp.ReadFileVersionFromXmlFile(filepath, filename);
                    string selecteddeviceversion = SelectedDevice.FirmwareVersionId;
                    double firmwareVersion = 0;
                    // Parsed with the invariant culture, so "2.1" reads as 2.1 even on a system
                    // whose decimal separator is a comma.
                    bool versionReadingSuccess = double.TryParse(SelectedDevice.FirmwareVersionId, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture.NumberFormat, out firmwareVersion);
                    if (versionReadingSuccess == false)
                    {
                        //If version reading fails
                        title = rm.GetString("Error", TranslationSource.Instance.CurrentCulture);
                        message = rm.GetString("CouldNotObtainFWVersion", TranslationSource.Instance.CurrentCulture);
                        // This code already runs inside a Dispatcher.Invoke on the UI thread.
                        // Invoke on the dispatcher's own thread runs the delegate at once.
                        System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            MetroWindow window = Application.Current.MainWindow as MetroWindow;
                            if (window != null) DialogManager.ShowMessageAsync(window, title, message);
                        }));
                        invalidVersions = true;
                    }
                    else
                    {
                        //If version resading succeeds
                        switch (selectedconfigversion)
                        {
                            // A v4 configuration needs firmware 3 or newer. A device reporting
                            // "2.9" is rejected.
                            case "v4":
                                if (firmwareVersion < 3)
                                {
                                    title = rm.GetString("Error", TranslationSource.Instance.CurrentCulture);
                                    message = rm.GetString("InvalidFirmwareVersionForConfiguration", TranslationSource.Instance.CurrentCulture) + "\n";
                                    message += "\n" + rm.GetString("SelectedFirmwareVersion", TranslationSource.Instance.CurrentCulture) + " " + SelectedDevice.FirmwareVersionId;
                                    message += "\n" + rm.GetString("SelectedConfigurationVersion", TranslationSource.Instance.CurrentCulture) + " " + selectedconfigversion;
                                    System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                                    {
                                        MetroWindow window = Application.Current.MainWindow as MetroWindow;
                                        if (window != null) DialogManager.ShowMessageAsync(window, title, message);
                                    }));
                                    invalidVersions = true;
                                }
                                break;
                            case "v3":
                                // A v3 configuration needs firmware 2.1 or newer. "2.0" is
                                // rejected and "2.1" passes.
                                if (firmwareVersion < 2.1)
                                {
                                    title = rm.GetString("Error", TranslationSource.Instance.CurrentCulture);
                                    message = rm.GetString("InvalidFirmwareVersionForConfiguration", TranslationSource.Instance.CurrentCulture) + "\n";
                                    message += "\n" + rm.GetString("SelectedFirmwareVersion", TranslationSource.Instance.CurrentCulture) + " " + SelectedDevice.FirmwareVersionId;
                                    message += "\n" + rm.GetString("SelectedConfigurationVersion", TranslationSource.Instance.CurrentCulture) + " " + selectedconfigversion;
                                    System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                                    {
                                        MetroWindow window = Application.Current.MainWindow as MetroWindow;
                                        if (window != null) DialogManager.ShowMessageAsync(window, title, message);
                                    }));
                                    invalidVersions = true;
                                }
                                break;
                            // Any other version string, including an empty or missing tag, is
                            // rejected.
                            default:
                                title = rm.GetString("Error", TranslationSource.Instance.CurrentCulture);
                                message = rm.GetString("InvalidConfigurationVersion", TranslationSource.Instance.CurrentCulture);
                                System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                                {
                                    MetroWindow window = Application.Current.MainWindow as MetroWindow;
                                    if (window != null) DialogManager.ShowMessageAsync(window, title, message);
                                }));

                                invalidVersions = true;
                                break;
                        }
                    }
                }));

                //Killing the backgroundworker and cancelling thread if versions are wrong
                if (invalidVersions)
                {
                    // invalidVersions was set inside the synchronous Invoke above, so it is final
                    // by the time it is read here.
                    KillSendConfigBackgroundWorkter();
                }
                else
                {
                    //Send Config to Device
                    System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        // The write also runs on the UI thread through a synchronous Invoke, so
                        // success is final when it is tested.
                        success = Uc.WriteDataToUsbDevice(SelectedDevice.DevicePath, SelectedDevice.FirmwareVersionId, filepath, filename);
                    }));

                    if (success)
                    {
                        string title = rm.GetString("Succeeded", TranslationSource.Instance.CurrentCulture);
                        string message = rm.GetString("SuccessfulySendedConfigurationToDevice", TranslationSource.Instance.CurrentCulture);
                        System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            MetroWindow window = Application.Current.MainWindow as MetroWindow;
                            if (window != null) DialogManager.ShowMessageAsync(window, title, message);
                        }));
                        // The worker is cancelled and released on both the success and the failure
                        // path. The UI reset is left to Sendconfig_RunWorkerCompleted.
                        KillSendConfigBackgroundWorkter();
                    }
                    else
                    {
                        string title = rm.GetString("Error", TranslationSource.Instance.CurrentCulture);
                        string message = rm.GetString("SendingConfigurationToDeviceFail", TranslationSource.Instance.CurrentCulture);
                        System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            MetroWindow window = Application.Current.MainWindow as MetroWindow;
                            if (window != null) DialogManager.ShowMessageAsync(window, title, message);
                        }));
                        KillSendConfigBackgroundWorkter();
                    }
                }
            }
        }

        /// <summary>
        /// Sends the configuration to the device
        /// </summary>
        private void Sendconfig_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Runs on the UI thread after the send worker finishes, whatever its outcome.
            UsbTransferWorkerComplete();
        }

        /// <summary>
        /// Determines whether device time and date is manually configured or is copying the PC time and date
        /// </summary>
        private void SystemTimeCheckedOrNot()
        {
            // Called on every timer tick and from the UseSystemTimeChecked setter.
            if (UseSystemTimeChecked)
            {
                TimeandDateEnabled = false;

                // Copies each part of the last clock reading. "HH" is the 24-hour clock, so 2 PM
                // becomes 14.
                TimeDateHours = Convert.ToDouble(_currentDateTime.ToString("HH"));
                TimeDateMinutes = Convert.ToDouble(_currentDateTime.ToString("mm"));
                TimeDateSeconds = Convert.ToDouble(_currentDateTime.ToString("ss"));
                TimeDateDay = Convert.ToDouble(_currentDateTime.ToString("dd"));
                TimeDateMonth = Convert.ToDouble(_currentDateTime.ToString("MM"));
                // "yyy" gives at least three digits, so 2024 stays 2024.
                TimeDateYear = Convert.ToDouble(_currentDateTime.ToString("yyy"));

                // The DST flag follows the PC's local zone, not SelectedTimeZone.
                IsDst = TimeZoneInfo.Local.IsDaylightSavingTime(DateTime.Now);
                while (TimeZones == null)
                {
                    //waiting for loading timezones
                }
                // Selects the entry whose id matches the local zone. Setting SelectedTimeZone also
                // calls _timer.Start.
                SelectedTimeZone = TimeZones.Find(x => x.TimeZoneId.ToString() == TimeZoneInfo.Local.Id.ToString());
            }
            else
            {
                // Manual mode. The fields become editable and the clock stops overwriting them.
                TimeandDateEnabled = true;
                // Stopping here is undone each time a zone is picked, because the SelectedTimeZone
                // setter starts the timer again. The next tick comes back to this branch, shows
                // the time for the new zone and stops the timer again.
                _timer.Stop();

                // With no zone id the fields keep their last values.
                if (SelectedTimeZone.TimeZoneId == null)
                {
                    return;
                }

                var Clock = TimeZoneInfo.FindSystemTimeZoneById(SelectedTimeZone.TimeZoneId);
                DateTime utcTime = DateTime.Now;
                // DateTime.Now has Kind Local, so ConvertTime converts from the PC's zone into the
                // chosen one. 14:00 in UTC+1 shows as 16:00 for a UTC+3 zone.
                var selecteddatetime = TimeZoneInfo.ConvertTime(utcTime, Clock);

                TimeDateHours = Convert.ToDouble(selecteddatetime.ToString("HH"));
                TimeDateMinutes = Convert.ToDouble(selecteddatetime.ToString("mm"));
                TimeDateSeconds = Convert.ToDouble(selecteddatetime.ToString("ss"));
                TimeDateDay = Convert.ToDouble(selecteddatetime.ToString("dd"));
                TimeDateMonth = Convert.ToDouble(selecteddatetime.ToString("MM"));
                TimeDateYear = Convert.ToDouble(selecteddatetime.ToString("yyy"));
            }
        }


        /// <summary>
        /// Basic settings to be used before usb communication
        /// </summary>
        private void UsbTransferStartTransfer()
        {
            // Resets progress and disables the configuration buttons before any transfer starts.
            CurrentProgress = 0;
            ProgressBarStatusBar = "";
            ProgressBarVisibility = true;
            ConfigurationsButtonEnabled = false;
            SaveConfigurationToDeviceButtonEnabled = false;
        }

        /// <summary>
        /// Basic settings to be set after usb communication
        /// </summary>
        private void UsbTransferWorkerComplete()
        {
            // Runs after every transfer, including the early return for an invalid date in
            // SaveTdDevice.
            ProgressBarVisibility = false;
            ConfigurationsButtonEnabled = true;
            // Turned off here, then recalculated by EnableDisableButtons below, so the final
            // button state depends only on the current selection.
            SaveConfigurationToDeviceButtonEnabled = false;
            ProgressBarStatusBar = "";
            EnableDisableButtons();
        }
        #endregion

        #region Timer

        /// <summary>
        /// Initialize the timer to detect system clock changes
        /// </summary>
        private void InitializeTimer()
        {
            // A 100 ms interval, so the time fields follow the PC clock to within about a tenth of
            // a second.
            _timer = new Timer(100);

            // The handler runs on a thread-pool thread. It can overlap a slow earlier tick.
            _timer.Elapsed += (sender, args) => timer_Tick(sender, args);
            _timer.Start();

            // Ticks can begin before TimeZones is set here. SystemTimeCheckedOrNot waits for
            // TimeZones before it uses it.
            InitializeTimeZones();
        }

        /// <summary>
        /// Worker of Timer, updates system clock every 100ms
        /// </summary>
        private void timer_Tick(object sender, EventArgs e)
        {
            // Stores the tick's clock reading for SystemTimeCheckedOrNot.
            _currentDateTime = DateTime.Now;
            _currentTimeZone = TimeZone.CurrentTimeZone;
            _currentTimeZoneOffset = _currentTimeZone.GetUtcOffset(_currentDateTime);

            SystemTimeCheckedOrNot();
        }
        #endregion

        #region Configurations_DataPacks

        public ObservableCollection<Files> FilesList
        {
            get
            {
                return _filesList;
            }
            set
            {
                // Raises PropertyChanged only when a different collection instance is assigned.
                // RefreshFileList always assigns a new one.
                if (_filesList != value)
                {
                    _filesList = value;
                    NotifyPropertyChanged("FilesList");
                }
            }
        }

        public StructTimeZone SelectedTimeZone
        {
            get
            {
                return _selectedTimeZone;
            }
            set
            {
                // The setter always notifies and restarts the timer, even when the same zone is
                // assigned again.
                _selectedTimeZone = value;
                NotifyPropertyChanged("SelectedTimeZone");
                // Restarting the timer makes the next tick convert the time for the new zone in
                // manual mode, or follow the PC clock again in system mode.
                _timer.Start();
            }
        }


        /// <summary>
        /// Null until InitializeTimeZones runs, and set once after that.
        /// </summary>
        public List<StructTimeZone> TimeZones
        {
            get;
            set;
        }

        /// <summary>
        /// Deletes configuration file
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public bool DeleteFiles(string fileName, string filePath)
        {
            // Plain concatenation, so filePath needs a trailing separator.
            string fullpath = filePath + fileName;
            bool success = false;
            try
            {
                // File.Delete does not throw when the file is missing, so a missing file still
                // returns true.
                File.Delete(fullpath);
                success = true;
            }
            catch
            {
                // Any exception, such as a missing directory or a denied access, gives false
                // without detail.
                success = false;
            }
            return success;
        }

        /// <summary>
        /// Refreshes List of Files
        /// </summary>
        public void RefreshFileList()
        {
            if (Df.FilesListLocal != null)
            {
                // The list is replaced only when the source list exists. A null source leaves the
                // shown files unchanged. It is filled before it is shown, as the watcher thread
                // calls this too.
                var files = new ObservableCollection<Files>();
                foreach (Files f in Df.FilesListLocal)
                {
                    files.Add(f);
                }
                FilesList = files;
            }
        }

        /// <summary>
        /// Loads System Timezones
        /// </summary>
        /// <returns></returns>
        private static List<StructTimeZone> LoadTimeZones()
        {
            // One entry per system zone, with DisplayName as the shown text and Id as the key used
            // by FindSystemTimeZoneById.
            List<StructTimeZone> timezones = new List<StructTimeZone>();
            IReadOnlyCollection<TimeZoneInfo> newTimeZones = TimeZoneInfo.GetSystemTimeZones();
            foreach (TimeZoneInfo t in newTimeZones)
            {
                timezones.Add(new StructTimeZone
                {
                    TimeZoneName = t.DisplayName,
                    TimeZoneId = t.Id
                });
            }

            return timezones;
        }

        private void DF_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Every property change on Df rebuilds the list, whichever property changed.
            RefreshFileList();
        }

        private void InitializeFilesSearch()
        {
            Df = new DataFiles();
            // The path must be set before InitializeFiles, which uses it to find the files.
            Df.ConfigurationFilesSourcePath = GlobalVars.ConfigurationSourcePath;
            Df.InitializeFiles();
            // Subscribed after InitializeFiles, so the first fill is taken over by the
            // RefreshFileList call below.
            Df.PropertyChanged += DF_PropertyChanged;
            RefreshFileList();
        }

        /// <summary>
        /// Initializes timezones and reloads them
        /// </summary>
        private void InitializeTimeZones()
        {
            // Loaded once from the system zones, with no reload later.
            TimeZones = LoadTimeZones();
        }
        #endregion

        #region Devices

        /// <summary>
        /// List of compatible devices
        /// </summary>
        public ObservableCollection<Devices> DeviceList
        {
            get
            {
                return _deviceList;
            }
            set
            {
                // Notifies only when a new collection instance is assigned, which
                // RefreshDeviceList always does.
                if (_deviceList != value)
                {
                    _deviceList = value;
                    NotifyPropertyChanged("DeviceList");
                }
            }
        }

        /// <summary>
        /// Cleans and refreshes the list of devices
        /// </summary>
        public void RefreshDeviceList()
        {
            //clean: the new list is filled before it is shown, as this runs on the rescan thread too
            var devices = new ObservableCollection<Devices>();
            //Refresh device list
            try
            {
                // Any exception while copying leaves the previous DeviceList and NumberOfDevices
                // in place.
                foreach (Devices d in Uc.Devices)
                {
                    devices.Add(d);
                }
                // The count is stored as text, so three devices give "3".
                DeviceList = devices;
                //Set the numberofdevices
                NumberOfDevices = DeviceList.Count().ToString();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Refreshes device lists and reads found devices
        /// </summary>
        private void RefreshDeviceListWithDeviceReading()
        {
            // FindDevices first reads the hardware. RefreshDeviceList on its own would only copy
            // what Uc already holds.
            Uc.FindDevices();
            RefreshDeviceList();
        }

        /// <summary>
        /// Determines the admin properties visible to the app user
        /// </summary>
        private void AdminPropVisible()
        {
            // Toggles the admin tools, also for users who are not admins.
            EnabledAdminTools = !EnabledAdminTools;
        }

        /// <summary>
        /// Takes the device out of bootloader mode
        /// </summary>
        private void ExitBootloaderMode()
        {
            if (SelectedDevice == null)
            {
                return;
            }

            if (SelectedDevice.DevicePath == null)
            {
                return;
            }

            //Update tasks and add to MethodInvoker -> Gets executed in main thread
            MethodInvoker progressUpdater = new MethodInvoker(() => CurrentProgress = Uc.ReportProgress);
            // Progress text and values from Uc during the exit call reach the status bar through
            // these handlers.
            Uc.UpdateReportProgress += RefreshCurrentProgress;
            Uc.UpdateReportProgressString += RefreshCurrentProgressString;

            // Sends the exit request for the selected path. The list is not rescanned here, so the
            // device's bootloader state changes only after a later rescan.
            Uc.ExitBootloadeMode(SelectedDevice.DevicePath);
        }

        /// <summary>
        /// Shows every single errors on the device
        /// </summary>
        private void ShowErrorsOnDevice()
        {
            if (SelectedDevice == null)
            {
                return;
            }

            if (SelectedDevice.DevicePath == null)
            {
                return;
            }

            _se = new ShowErrorsViewModel();
            _se.DevicePath = SelectedDevice.DevicePath;
            // Passes the error data already stored on the Devices entry together with its path.
            _se.ErrorFromSelectedDevice = SelectedDevice.ErrorFromSelectedDevice;
            _showWindow = new ShowErrorsWindow {DataContext = _se};
            // Opened non-modally, like the custom command window.
            _showWindow.Show();
        }

        /// <summary>
        /// Opens a window to send a custom command to the device
        /// </summary>
        private void SendCustomCommand()
        {
            if (SelectedDevice == null)
            {
                return;
            }

            if (SelectedDevice.DevicePath == null)
            {
                return;
            }

            _cc = new CustomCommandViewModel();
            _cc.DevicePath = SelectedDevice.DevicePath;
            _customWindow = new CustomCommandWindow { DataContext = _cc };
            _customWindow.Show();
        }

        /// <summary>
        /// Manages device change events and task refreshing when device changed
        /// </summary>
        private void RescanDevices()
        {
            // Blocks DeviceOnChange for the whole wait and scan, so a burst of change events from
            // one plug-in leads to a single rescan.
            EventIdentificationAllowed = false;
            // Device events that arrive during this 600 ms wait are ignored, because the flag is
            // false.
            Thread.Sleep(600);
            // Runs on the rescan thread, so the scan does not block the UI.
            Uc.FindDevices();
            RefreshDeviceList();
            EventIdentificationAllowed = true;
            Thread.CurrentThread.Abort();
        }

        /// <summary>
        /// Starts event identification with RescanDevices
        /// </summary>
        private void DeviceEventIdentification()
        {
            // A new thread is started for each device change event that is let through.
            th = new Thread(new ThreadStart(RescanDevices));
            th.Start();
        }

        /// <summary>
        /// Occures when device changed
        /// eg. detects when device is plugged in or not
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e"> event eg. CreateTime</param>
        private void DeviceOnChange(object sender, EventArrivedEventArgs e)
        {
            // Raised on a WMI thread. Events are dropped while a rescan is in progress.
            if (EventIdentificationAllowed)
            {
                DeviceEventIdentification();
            }
        }

        /// <summary>
        /// Sets the backgroundworker to detect when the device is connected or disconnected
        /// </summary>
        private void finddevices_dowork(object sender, DoWorkEventArgs e)
        {
            // Win32_DeviceChangeEvent EventType 2 is a device arrival.
            WqlEventQuery q = new WqlEventQuery("SELECT * FROM Win32_DeviceChangeEvent WHERE EventType = 2");
            ManagementEventWatcher watcher = new ManagementEventWatcher(q);
            watcher.EventArrived += DeviceOnChange;
            watcher.Start();

            // EventType 3 is a device removal. Both watchers use the same handler.
            WqlEventQuery q2 = new WqlEventQuery("SELECT * FROM Win32_DeviceChangeEvent WHERE EventType = 3");
            ManagementEventWatcher watcher2 = new ManagementEventWatcher(q2);
            watcher2.EventArrived += DeviceOnChange;
            // DoWork ends right after starting the watchers. Events then arrive on WMI threads.
            watcher2.Start();
        }

        /// <summary>
        /// Initializes backgroundworker to detect compatible Devices
        /// </summary>
        private void InitializeDevicesSearch()
        {
            FindDevices = new BackgroundWorker();
            FindDevices.DoWork += finddevices_dowork;
            FindDevices.WorkerReportsProgress = true;
            // The watchers start in the background, while the first scan below runs on the
            // constructing thread.
            FindDevices.RunWorkerAsync();

            //--Task to get found--//
            //Update tasks and add to MethodInvoker -> Gets executed in main thread
            MethodInvoker progressUpdater = new MethodInvoker(() => CurrentProgress = Uc.ReportProgress);

            //Update tasks and add to MethodInvoker -> Gets executed in main thread
            Uc.UpdateReportProgress += RefreshCurrentProgress;
            // These handlers feed progress from the shared Uc to the progress bar and status bar.
            Uc.UpdateReportProgressString += RefreshCurrentProgressString;

            //Find device
            Uc.FindDevices();
            //refresh list
            RefreshDeviceList();
        }

        /// <summary>
        /// Refreshes task tells the GUI the state of the operation
        /// </summary>
        private void RefreshCurrentProgress(object sender, EventArgs e)
        {
            // Copies the shared Uc's progress value. CurrentProgress notifies only when the value
            // changes.
            CurrentProgress = Uc.ReportProgress;
        }

        /// <summary>
        /// Same as RefreshCurrentProgress, but specific for FirmwareUpdates
        /// </summary>
        private void RefreshCurrentProgressFirmware(object sender, EventArgs e)
        {
            // Reads _fu.Uc, so it works only while a firmware upgrade view model exists.
            CurrentProgress = _fu.Uc.ReportProgress;
        }

        /// <summary>
        /// Refreshes the tasks and tells the GUI the status of the operation
        /// </summary>
        private void RefreshCurrentProgressString(object sender, EventArgs e)
        {
            
            System.Resources.ResourceManager rm = new System.Resources.ResourceManager("RECOVER.Languages.Language", Assembly.GetExecutingAssembly());
            // The sender's text is used as a resource key. An unknown key makes GetString return
            // null, so the status bar is cleared.
            string reportedMessage = rm.GetString(sender.ToString(), TranslationSource.Instance.CurrentCulture);
            ProgressBarStatusBar = reportedMessage;
        }

        /// <summary>
        /// Called when list of Devices changed
        /// </summary>
        private void UC_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RefreshDeviceList();
        }
        #endregion

        #region Setter/Getter
        /// <summary>
        /// Are configuration button enabled?
        /// </summary>
        public bool ConfigurationsButtonEnabled
        {
            get
            {
                return _configurationsButtonEnabled;
            }
            set
            {
                // Always notifies, even when the value is unchanged.
                _configurationsButtonEnabled = value;
                NotifyPropertyChanged("ConfigurationsButtonEnabled");
            }
        }

        /// <summary>
        /// Value to represent the progress of the operation
        /// </summary>
        public int CurrentProgress
        {
            get
            {
                return _currentProgress;
            }
            set
            {
                // Notifies only on a change, which keeps a string of equal progress events from
                // redrawing the bar.
                if (_currentProgress != value)
                {
                    _currentProgress = value;
                    NotifyPropertyChanged("CurrentProgress");
                }
            }
        }

        /// <summary>
        /// Are devices button enabled?
        /// </summary>
        public bool DevicesButtonEnabled
        {
            get
            {
                return _devicesButtonEnabled;
            }
            set
            {
                _devicesButtonEnabled = value;
                NotifyPropertyChanged("DevicesButtonEnabled");
            }
        }

        /// <summary>
        /// Are admin properties enabled?
        /// </summary>
        public bool EnabledAdminTools
        {
            get
            {
                return _enabledAdminTools;
            }
            set
            {
                _enabledAdminTools = value;
                NotifyPropertyChanged("EnabledAdminTools");
            }
        }

        /// <summary>
        /// Is the firmware upgrade button enabled?
        /// </summary>
        public bool FirmwareUpgrade
        {
            get
            {
                return _firmwareUpgrade;
            }
            set
            {
                _firmwareUpgrade = value;
                NotifyPropertyChanged("FirmwareUpgrade");
            }
        }

        /// <summary>
        /// Is exit bootloader button enabled?
        /// </summary>
        public bool ExitBootloaderEnabled
        {
            get
            {
                return _exitBootloaderEnabled;
            }
            set
            {
                _exitBootloaderEnabled = value;
                NotifyPropertyChanged("ExitBootloaderEnabled");
            }
        }
        
        /// <summary>
        /// Returns TRUE if summer time enabled, FALSE if disabled
        /// </summary>
        public bool IsDst
        {
            get
            {
                return _isdst;
            }
            set
            {
                // Written on every clock tick in system time mode.
                _isdst = value;
                NotifyPropertyChanged("IsDst");
            }
        }

        /// <summary>
        /// Number of total compatible devices
        /// </summary>
        public string NumberOfDevices
        {
            get
            {
                return _numberofdevices;
            }
            set
            {
                _numberofdevices = value;
                NotifyPropertyChanged("NumberOfDevices");
            }
        }

        public string ProgressBarStatusBar
        {
            get
            {
                return _progressbarstatusbar;
            }
            set
            {
                _progressbarstatusbar = value;
                NotifyPropertyChanged("ProgressBarStatusBar");
            }
        }

        public bool ProgressBarVisibility
        {
            get
            {
                return _progressbarvisibility;
            }
            set
            {
                // Shows the progress bar while true. It is set by the USB transfer start and
                // complete methods.
                _progressbarvisibility = value;
                NotifyPropertyChanged("ProgressBarVisibility");
            }
        }

        public bool SaveConfigurationToDeviceButtonEnabled
        {
            get
            {
                return _saveconfigurationtodevicebuttonenabled;
            }
            set
            {
                _saveconfigurationtodevicebuttonenabled = value;
                NotifyPropertyChanged("SaveConfigurationToDeviceButtonEnabled");
            }
        }

        public Devices SelectedDevice
        {
            get
            {
                return _selectedevice;
            }
            set
            {
                // Every assignment, including null, runs the firmware check and then the button
                // update. CheckDeviceFirmware returns at once for null.
                _selectedevice = value;
                NotifyPropertyChanged("SelectedDevice");
                // Can open a firmware warning dialog each time the same device is selected again.
                CheckDeviceFirmware();
                EnableDisableButtons();
            }
        }

        public Files SelectedFiles
        {
            get
            {
                return _selectedfiles;
            }
            set
            {
                // Changing the file selection updates only the buttons. No file is read here.
                _selectedfiles = value;
                NotifyPropertyChanged("SelectedFiles");
                EnableDisableButtons();
            }
        }

        public string SystemDateTime
        {
            get
            {
                return _systemdatetime;
            }
            set
            {
                _systemdatetime = value;
                NotifyPropertyChanged("SystemDateTime");
            }
        }

        public string SystemDst
        {
            get
            {
                return _systemdst;
            }
            set
            {
                _systemdst = value;
                NotifyPropertyChanged("SystemDst");
            }
        }

        public string SystemTimeZone
        {
            get
            {
                return _systemtimezone;
            }
            set
            {
                _systemtimezone = value;
                NotifyPropertyChanged("SystemTimeZone");
            }
        }

        /// <summary>
        /// Is TimeandDate button enabled?
        /// </summary>
        public bool TimeandDateEnabled
        {
            get
            {
                return _timeanddateenabled;
            }
            set
            {
                _timeanddateenabled = value;
                NotifyPropertyChanged("TimeandDateEnabled");
            }
        }

        /// <summary>
        /// Day of the Timeboxset
        /// </summary>
        public double TimeDateDay
        {
            get
            {
                return _timedateday;
            }
            set
            {
                _timedateday = value;
                NotifyPropertyChanged("TimeDateDay");
            }
        }

        /// <summary>
        /// Hours of the Timeboxset
        /// </summary>
        public double TimeDateHours
        {
            get
            {
                return _timedatehours;
            }
            set
            {
                _timedatehours = value;
                NotifyPropertyChanged("TimeDateHours");
            }
        }

        /// <summary>
        /// Minutes of the Timeboxset
        /// </summary>
        public double TimeDateMinutes
        {
            get
            {
                return _timedateminutes;
            }
            set
            {
                _timedateminutes = value;
                NotifyPropertyChanged("TimeDateMinutes");
            }
        }

        /// <summary>
        /// Month of the Timeboxset
        /// </summary>
        public double TimeDateMonth
        {
            get
            {
                return _timedatemonth;
            }
            set
            {
                _timedatemonth = value;
                NotifyPropertyChanged("TimeDateMonth");
            }
        }

        /// <summary>
        /// Seconds of the Timeboxset
        /// </summary>
        public double TimeDateSeconds
        {
            get
            {
                return _timedateseconds;
            }
            set
            {
                _timedateseconds = value;
                NotifyPropertyChanged("TimeDateSeconds");
            }
        }

        /// <summary>
        /// Year of the Timeboxset
        /// </summary>
        public double TimeDateYear
        {
            get
            {
                return _timedateyear;
            }
            set
            {
                _timedateyear = value;
                NotifyPropertyChanged("TimeDateYear");
            }
        }

        /// <summary>
        /// Sets the topdock data like year day month etc. with an topdockviewmodel object
        /// </summary>
        public TopDockViewModel TopDockData
        {
            get
            {
                return _topdockdata;
            }

            // Private, so only this class can replace the top dock data.
            private set
            {
                _topdockdata = value;
                NotifyPropertyChanged("TopDockData");
            }
        }

        /// <summary>
        /// Checks if usesystemtime
        /// </summary>
        public bool UseSystemTimeChecked
        {
            get
            {
                return _useSystemTimeChecked;
            }
            set
            {
                // The value is stored before SystemTimeCheckedOrNot runs, so that method sees the
                // new mode.
                _useSystemTimeChecked = value;
                NotifyPropertyChanged("UseSystemTimeChecked");
                // Applies the mode at once. Unchecking stops the timer, and checking sets
                // SelectedTimeZone, whose setter starts the timer again.
                SystemTimeCheckedOrNot();
            }
        }
        #endregion
    }
}
