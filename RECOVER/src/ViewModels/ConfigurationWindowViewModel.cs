/*
 * Holds everything one configuration consists of: twelve command buttons, the middle button,
 * illumination, general settings, tunable white and earth seasons. Load and Save move these to and
 * from a file through Xmlimpexp. ToDeviceConfiguration flattens them into a DeviceConfiguration,
 * and SaveDeviceConfiguration puts one back into the pages and then writes the file.
 * RefreshButtons is the shared refresh: it runs on a button's selection change, on a page change
 * and after loading. It sets tile colours, keeps the per-function limits and ends by recolouring
 * tiles through RefreshIllumination.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using RECOVER.Infrastructure;
using RECOVER.Models;
using RECOVER.ViewModels.ConfigurationWindowContent;

namespace RECOVER.ViewModels
{
    /// <summary>
    /// The configuration editor: the twelve command buttons of the device and the middle button as
    /// tiles, the illumination, general settings, tunable-white and earth seasons pages, and the
    /// file they are read from and saved to.
    /// </summary>
    public class ConfigurationWindowViewModel : ViewModelBase, ICloseable
    {
        private object _currentPageViewModel;
        private string _nameConfiguration;

        public ConfigurationWindowViewModel()
        {
            // Rows work out as 0,0,0,1,1,1 for buttons 1-6 and 3,3,3,4,4,4 for buttons 7-12,
            // leaving row 2 free, while columns cycle 0,1,2. ButtonAtribution is the enum value of
            // the zero-based index, and every button shares the one DaliCommandTW instance.
            for (var i = 0; i < Buttons.Length; i++)
            {
                // Buttons 1-6 fill the two rows above the middle button, 7-12 the two below.
                var button = new ButtonCommandViewModel
                {
                    ButtonNumber = i + 1,
                    ButtonAtribution = (AvailableButtons)i,
                    ButtonName = "",
                    GridRow = i / 3 + (i >= 6 ? 1 : 0),
                    GridColumn = i % 3,
                    DALIcommandTW = DaliCommandTW,
                    ButtonBackground = GlobalVars.InactiveButtonBackground,
                    BorderButtonColor = GlobalVars.InactiveButtonColorBrush
                };
                // Every selection change on a button reruns RefreshButtons, so limits and colours
                // follow each edit.
                button.IsSelectionChange += RefreshButtons;
                Buttons[i] = button;
            }
            // Only the active-day and inactive-day colours colour the tiles, so only changes to
            // those two are watched.
            ButtonIllumination.IsSelectedColorAdChanged += RefreshIllumination;
            ButtonIllumination.IsSelectedColorIdChanged += RefreshIllumination;
            // The command runs only with an IPageViewModel parameter; any other parameter keeps it
            // disabled.
            ChangePageCommand = new RelayCommand(p => CurrentPageViewModel = p, p => p is IPageViewModel);
            SaveConfiguration = new RelayCommand(param => Save());
            CloseConfiguration = new RelayCommand(param => RequestClose?.Invoke(this, EventArgs.Empty));
            // Set only after all twelve buttons exist, because the setter runs RefreshButtons over
            // every entry of Buttons.
            CurrentPageViewModel = Buttons[0];
            RefreshIllumination();
        }

        public event EventHandler<EventArgs> RequestClose;

        public bool IsNewProfile { get; set; }
        public string ConfigurationProfilePath { get; set; }
        /// <summary>
        /// Save writes into ConfigurationFilesSourcePath, while Load reads from
        /// ConfigurationProfilePath and ConfigurationProfileName.
        /// </summary>
        public string ConfigurationFilesSourcePath { get; set; }
        /// <summary> File name with ".zalbedor"; null for a new configuration </summary>
        public string ConfigurationProfileName { get; set; }

        /// <summary> Name the configuration is saved under </summary>
        public string NameConfiguration
        {
            get { return _nameConfiguration; }
            set { _nameConfiguration = value; NotifyPropertyChanged("NameConfiguration"); }
        }

        /// <summary>
        /// Fixed at twelve entries; the index plus one is ButtonNumber.
        /// </summary>
        public ButtonCommandViewModel[] Buttons { get; } = new ButtonCommandViewModel[12];
        public ButtonMiddleViewModel ButtonMiddle { get; } = new ButtonMiddleViewModel();
        public ButtonIlluminationViewModel ButtonIllumination { get; } = new ButtonIlluminationViewModel();
        public ButtonGeneralSettingsViewModel ButtonGeneralSettings { get; } = new ButtonGeneralSettingsViewModel();
        public DALIcommandTWViewModel DaliCommandTW { get; } = new DALIcommandTWViewModel();
        public EarthSeasonsSelectorViewModel EarthSeasonsSelector { get; } = new EarthSeasonsSelectorViewModel();

        public ICommand ChangePageCommand { get; }
        public ICommand SaveConfiguration { get; }
        public ICommand CloseConfiguration { get; }

        /// <summary> The page shown beside the tiles; a tile's page is its button </summary>
        public object CurrentPageViewModel
        {
            get { return _currentPageViewModel; }
            set
            {
                _currentPageViewModel = value;
                NotifyPropertyChanged("CurrentPageViewModel");
                // Every page change reruns RefreshButtons, so the new page's tile is marked and
                // the old one unmarked.
                RefreshButtons();
            }
        }

        /// <summary> Reads the file unless the configuration is new </summary>
        public void Load()
        {
            // A new configuration has no file, so the pages keep the values they were constructed
            // with.
            if (IsNewProfile) return;
            new Xmlimpexp().ReadFromXmlFile(ConfigurationProfilePath, ConfigurationProfileName, Buttons, ButtonIllumination,
                ButtonGeneralSettings, EarthSeasonsSelector, DaliCommandTW);
            // The shown name is the file name without extension, so Ward.zalbedor gives Ward.
            NameConfiguration = Path.GetFileNameWithoutExtension(ConfigurationProfileName);
            // Reading the file changes button functions, so tiles and limits are refreshed
            // afterwards.
            RefreshButtons();
        }

        private void Save()
        {
            // A blank or whitespace name stops the save and shows a localised error on the active
            // Metro window, if there is one. The editor stays open.
            if (string.IsNullOrWhiteSpace(NameConfiguration))
            {
                var rm = new ResourceManager("RECOVER.Languages.Language", Assembly.GetExecutingAssembly());
                var window = Application.Current.Windows.OfType<MetroWindow>().FirstOrDefault(x => x.IsActive);
                window?.ShowMessageAsync(rm.GetString("Error", TranslationSource.Instance.CurrentCulture),
                    rm.GetString("NoNameIsEntered", TranslationSource.Instance.CurrentCulture));
                return;
            }
            // The editor closes only when SavetoXmlFile reports success.
            if (new Xmlimpexp().SavetoXmlFile(NameConfiguration, ConfigurationFilesSourcePath, Buttons, ButtonIllumination,
                    ButtonGeneralSettings, EarthSeasonsSelector, DaliCommandTW))
                RequestClose?.Invoke(this, EventArgs.Empty);
        }

        /// <summary> The configuration as the device keeps it: each button's function in the form
        /// the file is read into, the LED colours from GlobalList.ColorList and the settings </summary>
        public DeviceConfiguration ToDeviceConfiguration()
        {
            var xml = new Xmlimpexp();
            var device = new DeviceConfiguration();
            for (var j = 0; j < Buttons.Length; j++)
            {
                var button = Buttons[j];
                // Only the icon's file name without extension is kept: a path ending in lamp.png
                // gives lamp, and a null path gives an empty name.
                var icon = Path.GetFileNameWithoutExtension(button.IconPath ?? "");
                // A button with a null function, or one outside the four cases, adds nothing. Each
                // case copies the page values into its own box type, along with the button's name
                // and icon name.
                switch (button.SelectUserControl?.AvailableCommand)
                {
                    case AvailableCommands.DaliCommand:
                        // The combining checkboxes are packed into two bytes by Bytes; byte 0
                        // becomes Data0 and byte 1 Data1.
                        var conditions = Bytes(button.DALIcommand.CombiningCommandsButton);
                        device.DaliCommands.Add(new DalIcommandVariableBox
                        {
                            ButtonNumber = button.ButtonNumber,
                            SelectedDalIaddressess = button.DALIcommand.SelectedDalIaddressess,
                            SelectedDalIsubaddress = button.DALIcommand.SelectedDalIsubaddress,
                            SelectCommandX1 = button.DALIcommand.SelectCommandX1,
                            SelectCommandX2 = button.DALIcommand.SelectCommandX2,
                            SelectCommandY1 = button.DALIcommand.SelectCommandY1,
                            SelectCommandY2 = button.DALIcommand.SelectCommandY2,
                            CommandX1Text = button.DALIcommand.CommandX1Text,
                            CommandX2Text = button.DALIcommand.CommandX2Text,
                            Data0 = conditions[0],
                            Data1 = conditions[1],
                            DayRoutineValuebuttonname = button.ButtonName,
                            DayRoutineIcon = icon
                        });
                        break;
                    case AvailableCommands.DayRoutine:
                        // The checkbox decides whether Dn or Df supplies both the sensor
                        // dependence and the point sequence. Only the Value of each point row is
                        // kept.
                        var dynamic = button.DayRoutine.DynamicSettingsIsChecked;
                        device.DayRoutines.Add(new DayRoutineVariableBox
                        {
                            ButtonNumber = button.ButtonNumber,
                            Mode = dynamic,
                            LightSensrDependece = dynamic ? button.DayRoutine.Dn.LightSensorDependence : button.DayRoutine.Df.LightSensorDependence,
                            DataPoints = (dynamic ? xml.GetArraySequenceDayRoutineDn(Buttons, j) : xml.GetArraySequenceDayRoutineDf(Buttons, j))
                                .Select(row => row.Value).ToList(),
                            DayRoutineValuebuttonname = button.ButtonName,
                            DayRoutineIcon = icon
                        });
                        break;
                    case AvailableCommands.ExaminationLight:
                        var masterConditions = Bytes(button.ExaminationLight.CombiningCommandsButtonEx);
                        device.ExaminationLights.Add(new ExaminationLightVariableBox
                        {
                            ButtonNumber = button.ButtonNumber,
                            ExaminationLightLight = button.ExaminationLight.ExaminationLightSelectedItem,
                            ExaminationLightValue = button.ExaminationLight.ExaminationLightSliderValue,
                            Data0 = masterConditions[0],
                            Data1 = masterConditions[1],
                            ExaminationLightValuebuttonname = button.ButtonName,
                            ExaminationLightValueIcon = icon
                        });
                        break;
                    case AvailableCommands.EvvarixHcl:
                        device.EvvarixHcls.Add(new EvvarixHclVariableBox
                        {
                            ButtonNumber = button.ButtonNumber,
                            DataPointsBrithness = xml.GetArraySequenceDiagramEvvarixHclBrithness(Buttons, j).Select(row => row.Value).ToList(),
                            DataPointsColor = xml.GetArraySequenceDiagramEvvarixHclColor(Buttons, j).Select(row => row.Value).ToList(),
                            EvvarixHclValuebuttonname = button.ButtonName,
                            EvvarixHclIcon = icon
                        });
                        break;
                }
            }

            var illumination = ButtonIllumination;
            // Each selected page colour is matched by name to its GlobalList.ColorList entry,
            // whose RGB bytes the device stores. AD fills the active bright fields, AN active
            // dark, ID standby bright and IN standby dark.
            var activeDay = Led(illumination.SelectedColorAD);
            var activeNight = Led(illumination.SelectedColorAN);
            var inactiveDay = Led(illumination.SelectedColorID);
            var inactiveNight = Led(illumination.SelectedColorIN);
            device.Colors = new ButtonColors
            {
                LedColorActiveBrightRed = activeDay.RedColor, LedColorActiveBrightGreen = activeDay.GreenColor, LedColorActiveBrightBlue = activeDay.BlueColor,
                LedColorActiveDarkRed = activeNight.RedColor, LedColorActiveDarkGreen = activeNight.GreenColor, LedColorActiveDarkBlue = activeNight.BlueColor,
                LedColorStandbyBrightRed = inactiveDay.RedColor, LedColorStandbyBrightGreen = inactiveDay.GreenColor, LedColorStandbyBrightBlue = inactiveDay.BlueColor,
                LedColorStandbyDarkRed = inactiveNight.RedColor, LedColorStandbyDarkGreen = inactiveNight.GreenColor, LedColorStandbyDarkBlue = inactiveNight.BlueColor
            };
            // These arrays use fixed positions that SaveDeviceConfiguration reads back by index.
            // Intensities run AD, AN, ID, IN. The day period runs start hours, start minutes, end
            // hours, end minutes.
            device.Intensities = new[] { illumination.IntensityAd, illumination.IntensityAn, illumination.IntensityId, illumination.IntensityIn };
            device.DayNightThreshold = illumination.DayNightThreshold;
            device.DayPeriod = new[] { illumination.TimeDateHoursStartPeriod, illumination.TimeDateMinutesStartPeriod,
                illumination.TimeDateHoursEndPeriod, illumination.TimeDateMinutesEndPeriod };

            var general = ButtonGeneralSettings;
            // Five values and three flags in fixed positions, read back by the same indexes in
            // SaveDeviceConfiguration.
            device.GeneralSettings = new[] { general.ReadingLightOnMaximumValue, general.ReadingLightOnMiddleValue,
                general.LightTurnOffThresholdMinutes, general.NurseLightOnValue, general.PressTimeToActivateSecondFunctionLayer };
            device.GeneralFlags = new[] { general.RestartDayRoutineBinding, general.EnableDemonstrationModeAtNightBinding, general.EnableCleaningModeBinding };

            var seasons = EarthSeasonsSelector;
            device.EarthSeasonsEnabled = seasons.EarthSeasonsEnabled;
            device.AutomaticDateEnabled = seasons.AutomaticDateEnabled;
            // The first diagram node is skipped and the next six give the season dates; fewer
            // nodes give a shorter list.
            device.SeasonDates = seasons.UCData.DiagramNodes.Skip(1).Take(6).Select(node => node.AngleDate).ToList();
            device.Latitude = seasons.LatitudeCoordinate;
            device.Longitude = seasons.LongitudeCoordinate;
            device.Country = seasons.SelectedCoutry;
            device.City = seasons.SelectedCity;

            device.TunableWhiteEnabled = DaliCommandTW.DaliTWEnabled;
            // Only the first 36 nodes are sent, each as its height in steps: Y 37.5 with a step of
            // 2.5 gives 15. Math.Round rounds midpoints to even, so a height of 2.5 steps becomes
            // 2.
            device.TunableWhiteLevels = DaliCommandTW.UCData.DiagramNodes.Take(36).Select(node => (int)Math.Round(node.Y / node.YStepNode)).ToArray();
            device.AddressWW = DaliCommandTW.SelectedDaliWW.DalIsubaddressValue;
            device.AddressCW = DaliCommandTW.SelectedDaliCW.DalIsubaddressValue;
            return device;
        }

        /// <summary> Puts the configuration read from the device into the pages, as a file is read,
        /// and saves it as folder + name + ".zalbedor" </summary>
        public bool SaveDeviceConfiguration(DeviceConfiguration device, string folder, string name)
        {
            var xml = new Xmlimpexp();
            // Examination light, day routine, DALI command and HCL boxes are applied in that
            // order, each through its own Xmlimpexp routine with the full button array.
            foreach (var box in device.ExaminationLights) xml.DedicatedButtonExaminationLightFunction(box, Buttons);
            foreach (var box in device.DayRoutines) xml.DedicatedButtonDayRoutineFunction(box, Buttons);
            foreach (var box in device.DaliCommands) xml.DedicatedButtonDaliCommandFunction(box, Buttons);
            foreach (var box in device.EvvarixHcls) xml.DedicatedButtonEvvarixHclFunction(box, Buttons);

            var illumination = ButtonIllumination;
            var colors = device.Colors;
            // AdvanceColorList is switched on before the four lookups, so they run with it on. It
            // is switched off again only when none of the chosen colours is an advance colour.
            illumination.AdvanceColorList = true;
            // Each colour is found by its exact RGB in GlobalList.ColorList, so device bytes that
            // match no entry make First throw.
            illumination.SelectedColorAD = Selectable(colors.LedColorActiveBrightRed, colors.LedColorActiveBrightGreen, colors.LedColorActiveBrightBlue);
            illumination.SelectedColorAN = Selectable(colors.LedColorActiveDarkRed, colors.LedColorActiveDarkGreen, colors.LedColorActiveDarkBlue);
            illumination.SelectedColorID = Selectable(colors.LedColorStandbyBrightRed, colors.LedColorStandbyBrightGreen, colors.LedColorStandbyBrightBlue);
            illumination.SelectedColorIN = Selectable(colors.LedColorStandbyDarkRed, colors.LedColorStandbyDarkGreen, colors.LedColorStandbyDarkBlue);
            if (!illumination.SelectedColorAD.AdvanceColor && !illumination.SelectedColorAN.AdvanceColor &&
                !illumination.SelectedColorID.AdvanceColor && !illumination.SelectedColorIN.AdvanceColor)
                illumination.AdvanceColorList = false;
            // Indexes mirror ToDeviceConfiguration exactly.
            illumination.IntensityAd = device.Intensities[0];
            illumination.IntensityAn = device.Intensities[1];
            illumination.IntensityId = device.Intensities[2];
            illumination.IntensityIn = device.Intensities[3];
            illumination.DayNightThreshold = device.DayNightThreshold;
            illumination.TimeDateHoursStartPeriod = device.DayPeriod[0];
            illumination.TimeDateMinutesStartPeriod = device.DayPeriod[1];
            illumination.TimeDateHoursEndPeriod = device.DayPeriod[2];
            illumination.TimeDateMinutesEndPeriod = device.DayPeriod[3];

            var general = ButtonGeneralSettings;
            general.ReadingLightOnMaximumValue = device.GeneralSettings[0];
            general.ReadingLightOnMiddleValue = device.GeneralSettings[1];
            general.LightTurnOffThresholdMinutes = device.GeneralSettings[2];
            general.NurseLightOnValue = device.GeneralSettings[3];
            general.PressTimeToActivateSecondFunctionLayer = device.GeneralSettings[4];
            general.RestartDayRoutineBinding = device.GeneralFlags[0];
            general.EnableDemonstrationModeAtNightBinding = device.GeneralFlags[1];
            general.EnableCleaningModeBinding = device.GeneralFlags[2];

            var seasons = EarthSeasonsSelector;
            // FileLoading is held true while the mode is set, so turning it on asks nothing, and
            // it is cleared once the place is applied.
            seasons.FileLoading = true;
            seasons.EarthSeasonsEnabled = device.EarthSeasonsEnabled;
            seasons.AutomaticDateEnabled = device.AutomaticDateEnabled;
            seasons.UCData.LoadData(device.SeasonDates);
            seasons.DefaultLatitudeCoordinate = device.Latitude;
            seasons.DefaultLongitudeCoordinate = device.Longitude;
            // A country missing from the list gives null. Then no city is looked up, DefaultCity
            // keeps its earlier value, and SetLocation finds no city, so only the stored
            // coordinates apply.
            seasons.DefaultCountry = seasons.Countries.FirstOrDefault(x => x.Equals(device.Country));
            seasons.SelectedCoutry = seasons.DefaultCountry;
            if (seasons.SelectedCoutry != null) seasons.DefaultCity = seasons.Cities.FirstOrDefault(x => x.Equals(device.City));
            // SetLocation writes the device coordinates last, so they stay even when the matched
            // city's table coordinates differ.
            seasons.SetLocation();
            seasons.FileLoading = false;

            DaliCommandTW.DaliTWEnabled = device.TunableWhiteEnabled;
            // The last two points repeat the first two, as in the file.
            for (var i = 0; i < DaliCommandTW.UCData.DiagramNodes.Count; i++)
                DaliCommandTW.UCData.DiagramNodes[i].Y = device.TunableWhiteLevels[i % 36] * DaliCommandTW.UCData.DiagramNodes[i].YStepNode;
            // An address the list does not offer gives null.
            DaliCommandTW.SelectedDaliWW = DaliCommandTW.DalIaddressess.FirstOrDefault(x => x.DalIsubaddressValue == device.AddressWW);
            DaliCommandTW.SelectedDaliCW = DaliCommandTW.DalIaddressess.FirstOrDefault(x => x.DalIsubaddressValue == device.AddressCW);

            // The button functions changed, so tiles and limits are refreshed before the name is
            // set. The result returned is whatever SavetoXmlFile reports.
            RefreshButtons();
            NameConfiguration = name;
            return xml.SavetoXmlFile(name, folder, Buttons, ButtonIllumination, ButtonGeneralSettings, EarthSeasonsSelector, DaliCommandTW);
        }

        /// <summary>
        /// BitArray packs the flags low bit first: entry k goes to byte k / 8, bit k % 8. So
        /// entries 0 and 9 set give bytes 1 and 2. Fewer than 16 entries leave the remaining bits
        /// zero, and more than 16 do not fit, which makes CopyTo throw.
        /// </summary>
        private static byte[] Bytes(bool[] bits)
        {
            var bytes = new byte[2];
            new BitArray(bits).CopyTo(bytes, 0);
            return bytes;
        }

        /// <summary> The LED colour of a colour of the list </summary>
        private static GlobalList.ColorIlluminationItem Led(ColorIlluminationItem item)
        {
            // Single requires exactly one entry with that name. The page item and the LED item are
            // linked by name only.
            return GlobalList.ColorList.Single(c => c.ColorName == item.ColorName);
        }

        /// <summary> The colour of the list the LEDs show, as the page offers it </summary>
        private ColorIlluminationItem Selectable(byte red, byte green, byte blue)
        {
            // Reverse of Led: the first LED entry with these exact bytes supplies the name, and
            // the page's entry with that name is returned.
            var led = GlobalList.ColorList.First(c => c.RedColor == red && c.GreenColor == green && c.BlueColor == blue);
            return ButtonIllumination.ColorList.Single(c => c.ColorName == led.ColorName);
        }

        /// <summary>
        /// Marks the shown tile, gives tiles with a function the active background, and lets no
        /// function be chosen on more buttons than its limit: a choice past it falls back to Empty.
        /// </summary>
        private void RefreshButtons()
        {
            foreach (var button in Buttons)
            {
                // Tiles are compared by reference with the shown page, so only the shown button is
                // the active view. Its border takes the selected colour over the active or
                // inactive one.
                button.IsActiveView = button == CurrentPageViewModel;
                var hasFunction = button.SelectUserControl != button.Empty;
                button.ButtonBackground = hasFunction ? GlobalVars.ActiveButtonBackground : GlobalVars.InactiveButtonBackground;
                button.BorderButtonColor = button.IsActiveView
                    ? GlobalVars.SelectedButtonColorBrush
                    : hasFunction ? GlobalVars.ActiveButtonColorBrush : GlobalVars.InactiveButtonColorBrush;
            }
            // EvvarixHcl has no entry here, so any number of buttons may use it.
            var limits = new Dictionary<AvailableCommands, int>
            {
                { AvailableCommands.DaliCommand, GlobalVars.LimitDaliCommand },
                { AvailableCommands.DayRoutine, GlobalVars.LimitDayRoutine },
                { AvailableCommands.ExaminationLight, GlobalVars.LimitExaminationLight }
            };
            foreach (var limit in limits)
            {
                var users = Buttons.Where(b => b.SelectUserControl?.AvailableCommand == limit.Key).ToList();
                // Over the limit, the shown button is reset if it is one of the users, otherwise
                // the last user in button order. The method then returns at once, so later limits
                // and the illumination refresh are not handled in this call.
                if (users.Count > limit.Value)
                {
                    var extra = users.Contains(CurrentPageViewModel) ? (ButtonCommandViewModel)CurrentPageViewModel : users.Last();
                    extra.SelectUserControl = extra.Empty;
                    return;
                }
                foreach (var button in Buttons)
                {
                    // At the limit, only buttons already using the function may keep choosing it;
                    // below the limit, all may. Example: a limit of 2 with buttons 1 and 4 on
                    // DayRoutine leaves it selectable on those two only.
                    var selectable = users.Count < limit.Value || users.Contains(button);
                    if (limit.Key == AvailableCommands.DaliCommand) button.DALIcommand.IsSelectable = selectable;
                    if (limit.Key == AvailableCommands.DayRoutine) button.DayRoutine.IsSelectable = selectable;
                    if (limit.Key == AvailableCommands.ExaminationLight) button.ExaminationLight.IsSelectable = selectable;
                }
            }
            RefreshIllumination();
        }

        /// <summary> Tiles light in the day colour of their state: active with a function, inactive without </summary>
        private void RefreshIllumination()
        {
            // Only the day colours are used, and the middle button always shows the active one.
            var active = ColorOf(ButtonIllumination.SelectedColorAD);
            var inactive = ColorOf(ButtonIllumination.SelectedColorID);
            ButtonMiddle.IlluminationColorBinding = active;
            foreach (var button in Buttons)
                button.IlluminationColorBinding = button.SelectUserControl != button.Empty ? active : inactive;
        }

        private static Color ColorOf(ColorIlluminationItem item)
        {
            // A null item, or a brush that is not a SolidColorBrush, gives black.
            return (item?.Color as SolidColorBrush)?.Color ?? Colors.Black;
        }
    }
}
