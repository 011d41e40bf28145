using System;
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
                button.IsSelectionChange += RefreshButtons;
                Buttons[i] = button;
            }
            ButtonIllumination.IsSelectedColorAdChanged += RefreshIllumination;
            ButtonIllumination.IsSelectedColorIdChanged += RefreshIllumination;
            ChangePageCommand = new RelayCommand(p => CurrentPageViewModel = p, p => p is IPageViewModel);
            SaveConfiguration = new RelayCommand(param => Save());
            CloseConfiguration = new RelayCommand(param => RequestClose?.Invoke(this, EventArgs.Empty));
            CurrentPageViewModel = Buttons[0];
            RefreshIllumination();
        }

        public event EventHandler<EventArgs> RequestClose;

        public bool IsNewProfile { get; set; }
        public string ConfigurationProfilePath { get; set; }
        public string ConfigurationFilesSourcePath { get; set; }
        /// <summary> File name with ".zalbedor"; null for a new configuration </summary>
        public string ConfigurationProfileName { get; set; }

        /// <summary> Name the configuration is saved under </summary>
        public string NameConfiguration
        {
            get { return _nameConfiguration; }
            set { _nameConfiguration = value; NotifyPropertyChanged("NameConfiguration"); }
        }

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
                RefreshButtons();
            }
        }

        /// <summary> Reads the file unless the configuration is new </summary>
        public void Load()
        {
            if (IsNewProfile) return;
            new Xmlimpexp().ReadFromXmlFile(ConfigurationProfilePath, ConfigurationProfileName, Buttons, ButtonIllumination,
                ButtonGeneralSettings, EarthSeasonsSelector, DaliCommandTW);
            NameConfiguration = Path.GetFileNameWithoutExtension(ConfigurationProfileName);
            RefreshButtons();
        }

        private void Save()
        {
            if (string.IsNullOrWhiteSpace(NameConfiguration))
            {
                var rm = new ResourceManager("RECOVER.Languages.Language", Assembly.GetExecutingAssembly());
                var window = Application.Current.Windows.OfType<MetroWindow>().FirstOrDefault(x => x.IsActive);
                window?.ShowMessageAsync(rm.GetString("Error", TranslationSource.Instance.CurrentCulture),
                    rm.GetString("NoNameIsEntered", TranslationSource.Instance.CurrentCulture));
                return;
            }
            if (new Xmlimpexp().SavetoXmlFile(NameConfiguration, ConfigurationFilesSourcePath, Buttons, ButtonIllumination,
                    ButtonGeneralSettings, EarthSeasonsSelector, DaliCommandTW))
                RequestClose?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Marks the shown tile, gives tiles with a function the active background, and lets no
        /// function be chosen on more buttons than its limit: a choice past it falls back to Empty.
        /// </summary>
        private void RefreshButtons()
        {
            foreach (var button in Buttons)
            {
                button.IsActiveView = button == CurrentPageViewModel;
                var hasFunction = button.SelectUserControl != button.Empty;
                button.ButtonBackground = hasFunction ? GlobalVars.ActiveButtonBackground : GlobalVars.InactiveButtonBackground;
                button.BorderButtonColor = button.IsActiveView
                    ? GlobalVars.SelectedButtonColorBrush
                    : hasFunction ? GlobalVars.ActiveButtonColorBrush : GlobalVars.InactiveButtonColorBrush;
            }
            var limits = new Dictionary<AvailableCommands, int>
            {
                { AvailableCommands.DaliCommand, GlobalVars.LimitDaliCommand },
                { AvailableCommands.DayRoutine, GlobalVars.LimitDayRoutine },
                { AvailableCommands.ExaminationLight, GlobalVars.LimitExaminationLight }
            };
            foreach (var limit in limits)
            {
                var users = Buttons.Where(b => b.SelectUserControl?.AvailableCommand == limit.Key).ToList();
                if (users.Count > limit.Value)
                {
                    var extra = users.Contains(CurrentPageViewModel) ? (ButtonCommandViewModel)CurrentPageViewModel : users.Last();
                    extra.SelectUserControl = extra.Empty;
                    return;
                }
                foreach (var button in Buttons)
                {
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
            var active = ColorOf(ButtonIllumination.SelectedColorAD);
            var inactive = ColorOf(ButtonIllumination.SelectedColorID);
            ButtonMiddle.IlluminationColorBinding = active;
            foreach (var button in Buttons)
                button.IlluminationColorBinding = button.SelectUserControl != button.Empty ? active : inactive;
        }

        private static Color ColorOf(ColorIlluminationItem item)
        {
            return (item?.Color as SolidColorBrush)?.Color ?? Colors.Black;
        }
    }
}
