/*
 * Defines a CSV row for a city with a CsvHelper map that reads columns by position, a day and
 * month pair, and the view model for one configurable button in the configuration window. The
 * button view model creates one instance of each function view model and lists the choosable ones.
 * Assigning SelectUserControl copies the chosen function's name onto the button, resets the name
 * input to the current ButtonName, recolors the border from GlobalVars brushes, raises
 * IsSelectionChange and then notifies the view. Four commands accept a typed name, reset the
 * button to Empty, pick an icon from a gallery dialog, or clear the icon.
 */
using CsvHelper.Configuration;
using RECOVER.Infrastructure;
using RECOVER.Models;
using RECOVER.ViewModels.ConfigurationWindowContent.ButtonCommandContent;
using RECOVER.Views.ConfigurationWindowContent;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace RECOVER.ViewModels.ConfigurationWindowContent
{
    // CityItem-Klasse
    public class CityItem
    {
        public string City { get; set; }

        public string Country { get; set; }

        public int GmtOffset { get; set; }

        public double Latitude { get; set; }

        public double Longitude { get; set; }
    }

    // CityItemMap-Klasse
    public class CityItemMap : ClassMap<CityItem>
    {
        /// <summary>
        /// Columns are matched by position, not by header text, so a CSV row must list city,
        /// country, GMT offset, latitude and longitude in exactly that order.
        /// </summary>
        public CityItemMap()
        {
            Map(m => m.City).Index(0);
            Map(m => m.Country).Index(1);
            Map(m => m.GmtOffset).Index(2);
            Map(m => m.Latitude).Index(3);
            Map(m => m.Longitude).Index(4);
        }
    }

    // MyDateTime-Klasse
    public class MyDateTime
    {
        public int Day { get; set; }

        public int Month { get; set; }
    }

    public class ButtonCommandViewModel : ViewModelBase, IPageViewModel, IPageViewModel2, IPageViewModel3
    {
        #region Events

        public delegate void ButtonSelectionChanged();

        /// <summary>
        /// Starting with an empty lambda means the SelectUserControl setter can invoke the event
        /// without a null check, even when nothing has subscribed.
        /// </summary>
        public event ButtonSelectionChanged IsSelectionChange = () => { };

        #endregion Events

        #region Fields

        private int _bindingImage;
        private int _bindingRechtangle;
        private int _bindingText;

        private Brush _borderbuttoncolor;

        private Brush _buttonBackground;

        private string _buttonfunctionname;

        private string _buttonname;

        private int _buttonnumber;

        private string _buttontagname;

        private string _configurationnameinput;

        private Color _illuminationColorBinding = Color.FromRgb(65, 177, 255);

        private string _iconpath;

        /// <summary>
        /// Only read by the SelectUserControl setter; changing it raises no notification and does
        /// not recolor the border until the next selection.
        /// </summary>
        private bool _isActiveView = false;

        private Brush _selectedButtonColor;

        private ButtonCommandViewModelBase _selectusercontrol;

        private bool _cmbEnabled = true;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Each function view model is created once here and kept for the lifetime of this button,
        /// so switching functions reuses the same instances and their settings.
        /// </summary>
        public ButtonCommandViewModel()
        {
            Empty = new EmptyViewModel();
            Empty.IsSelectable = true;

            DayRoutine = new DayRoutineViewModel();
            DayRoutine.IsSelectable = true;

            DALIcommand = new DalIcommandViewModel();
            DALIcommand.IsSelectable = true;

            EvvarixHcl = new EvvarixHclViewModel();
            EvvarixHcl.IsSelectable = true;

            ExaminationLight = new ExaminationLightViewModel();
            ExaminationLight.IsSelectable = true;

            // EvvarixHcl is created but not put in this list, so it cannot be picked from the list;
            // Empty is added last so it appears at the end.
            SelectUserControlList = new List<ButtonCommandViewModelBase>();

            // Assigning through the property runs the setter during construction, so the border
            // color and function name are set and IsSelectionChange fires; ButtonName is still
            // null here, so ConfigurationNameInput starts as null.
            SelectUserControl = Empty;

            SelectUserControlList.Add(DayRoutine);
            SelectUserControlList.Add(DALIcommand);
            SelectUserControlList.Add(ExaminationLight);
            SelectUserControlList.Add(Empty);

            // Each command ignores its parameter and calls one private method below.
            AcceptConfigurationNameInput = new RelayCommand(param => AcceptConfigurationName());
            CloseCurrentFunction = new RelayCommand(param => CloseChosenFunction());
            IconPathButton = new RelayCommand(param => AddIconPahtToButton());
            RemoveIconPathButton = new RelayCommand(param => RemoveIconPahtFromButton());
        }

        #endregion Constructors

        #region Properties

        public bool IsActiveView
        {
            get
            {
                return _isActiveView;
            }
            set
            {
                _isActiveView = value;
            }
        }

        public Color IlluminationColorBinding
        {
            get
            {
                return _illuminationColorBinding;
            }
            set
            {
                _illuminationColorBinding = value;
                NotifyPropertyChanged("IlluminationColorBinding");
            }
        }

        public ICommand AcceptConfigurationNameInput { get; set; }

        public Brush BorderButtonColor
        {
            get { return _borderbuttoncolor; }
            set
            {
                _borderbuttoncolor = value;
                NotifyPropertyChanged("BorderButtonColor");
            }
        }

        public Brush ButtonBackground
        {
            get
            {
                return _buttonBackground;
            }

            set
            {
                _buttonBackground = value;
                NotifyPropertyChanged("ButtonBackground");
            }
        }

        public Brush SelectedButtonColor
        {
            get
            {
                return _selectedButtonColor;
            }

            set
            {
                _selectedButtonColor = value;
                NotifyPropertyChanged("SelectedButtonColor");
            }
        }

        public AvailableButtons ButtonAtribution { get; set; }

        public string ButtonFunctionName
        {
            get { return _buttonfunctionname; }
            set
            {
                _buttonfunctionname = value;
                NotifyPropertyChanged("ButtonFunctionName");
            }
        }

        public string ButtonName
        {
            get { return _buttonname; }
            set
            {
                _buttonname = value;
                NotifyPropertyChanged("ButtonName");
            }
        }

        public int ButtonNumber
        {
            get { return _buttonnumber; }
            set
            {
                _buttonnumber = value;
                NotifyPropertyChanged("ButtonNumber");
            }
        }

        public string ButtonTagName
        {
            get { return _buttontagname; }
            set
            {
                _buttontagname = value;
                NotifyPropertyChanged("ButtonTagName");
            }
        }

        public ICommand CloseCurrentFunction { get; set; }

        public string ConfigurationNameInput
        {
            get { return _configurationnameinput; }
            set
            {
                _configurationnameinput = value;
                NotifyPropertyChanged("ConfigurationNameInput");
            }
        }

        public DALIcommandTWViewModel DALIcommandTW { get; set; }

        public DalIcommandViewModel DALIcommand { get; set; }

        public DayRoutineViewModel DayRoutine { get; set; }

        public EmptyViewModel Empty { get; set; }

        public ExaminationLightViewModel ExaminationLight { get; set; }

        public EvvarixHclViewModel EvvarixHcl { get; set; }

        public int GridColumn { get; set; }

        public int GridRow { get; set; }

        public string IconPath
        {
            get { return _iconpath; }
            set
            {
                _iconpath = value;
                NotifyPropertyChanged("IconPath");
            }
        }

        public ICommand IconPathButton { get; set; }

        public Visibility IsButtonVisible { get; set; }

        public ICommand RemoveIconPathButton { get; set; }

        public AvailableCommands SelectedCommand { get; set; }

        /// <summary>
        /// A null value is stored, but it skips every side effect and raises no PropertyChanged.
        /// </summary>
        public ButtonCommandViewModelBase SelectUserControl
        {
            get
            {
                return _selectusercontrol;
            }

            set
            {
                _selectusercontrol = value;
                if (SelectUserControl != null)
                {
                    // The icon is cleared only when the new function reports the Empty command
                    // kind; other functions keep the current icon.
                    if (SelectUserControl.AvailableCommand == AvailableCommands.Empty)
                    {
                        IconPath = null;
                    }
                    ButtonFunctionName = SelectUserControl.ButtonFunctionName;
                    // Any typed but unaccepted name is discarded and replaced by the stored
                    // ButtonName.
                    ConfigurationNameInput = ButtonName;

                    // Example: with IsActiveView false, choosing DayRoutine gives the active brush
                    // and choosing Empty gives the inactive brush; with IsActiveView true, both
                    // give the selected brush.
                    if (IsActiveView)
                    {
                        BorderButtonColor = GlobalVars.SelectedButtonColorBrush;
                    }
                    else
                    {
                        // The comparison is against the Empty instance created in the constructor.
                        BorderButtonColor = value == Empty ? GlobalVars.InactiveButtonColorBrush : GlobalVars.ActiveButtonColorBrush;
                    }

                    // Subscribers run before the PropertyChanged notification, but they already
                    // see the new value in the field.
                    IsSelectionChange(); // Event wird ausgelöst.

                    NotifyPropertyChanged("SelectUserControl");
                }
            }
        }

        public List<ButtonCommandViewModelBase> SelectUserControlList { get; set; }

        public string ToolTipText { get; set; }

        public int BindingRechtangle
        {
            get { return _bindingRechtangle; }
            set { _bindingRechtangle = value; NotifyPropertyChanged("BindingRechtangle"); }
        }

        public bool cmbEnabled
        {
            get
            {
                return _cmbEnabled;
            }
            set
            {
                _cmbEnabled = value;
                NotifyPropertyChanged("cmbEnabled");
            }
        }

        public int BindingImage
        {
            get { return _bindingImage; }
            set { _bindingImage = value; NotifyPropertyChanged("BindingImage"); }
        }
        public int BindingText
        {
            get { return _bindingText; }
            set { _bindingText = value; NotifyPropertyChanged("BindingText"); }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Copies the input as it is; an empty or null input is accepted and blanks the button
        /// name.
        /// </summary>
        private void AcceptConfigurationName()
        {
            ButtonName = ConfigurationNameInput;
        }

        /// <summary>
        /// ShowDialog blocks until the gallery window closes. The icon changes only when
        /// DialogResult is true; a null or false result leaves IconPath as it was.
        /// </summary>
        private void AddIconPahtToButton()
        {
            GalleryViewModel galleryViewModel = new GalleryViewModel();
            GalleryWindow galleryWindow = new GalleryWindow();

            galleryWindow.DataContext = galleryViewModel;
            galleryWindow.ShowDialog();

            if (galleryViewModel.DialogResult != null)
            {
                if (galleryViewModel.DialogResult.Value == true && galleryViewModel.DialogResult != null)
                {
                    IconPath = galleryViewModel.GallerySelectedItem.ImagePath;
                }
            }
        }

        /// <summary>
        /// The setter runs first and copies the old ButtonName into ConfigurationNameInput, so the
        /// name box keeps the previous name while ButtonName is blanked.
        /// </summary>
        private void CloseChosenFunction()
        {
            SelectUserControl = Empty;
            ButtonName = "";
        }

        /// <summary>
        /// Clears the icon whatever function is selected; the setter notifies bindings.
        /// </summary>
        private void RemoveIconPahtFromButton()
        {
            IconPath = null;
        }

        #endregion Methods
    }
}
