/*
 * Holds the settings behind a configuration page for button backlighting: a colour and an
 * intensity for each of four states, a day/night threshold and a start/end time window. The
 * constructor creates the colour items once, puts the four basic ones in ColorList and then
 * applies defaults, and DefaultSettings needs that order because it picks colours by index.
 * Toggling AdvanceColorList adds the seven extra colours to the list or removes them. Before
 * removing them it moves any state that uses an extra colour back to Off. Each colour selection
 * raises a property change and then its own event. Two static helpers turn an RGB value plus an
 * intensity or factor into a darker or lighter colour.
 */
using RECOVER.Infrastructure;
using RECOVER.Models;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using System.Windows.Media;

namespace RECOVER.ViewModels.ConfigurationWindowContent
{
    /// <summary>
    /// Backlight colours and brightness for four states (Ad, An, Id, In), plus the day/night switch
    /// by threshold or time window.
    /// </summary>
    public class ButtonIlluminationViewModel : ViewModelBase, IPageViewModel, IPageViewModel2, IPageViewModel3
    {
        #region Delegates

        /// <summary>
        /// The delegate has no parameters, so a listener has to read the matching SelectedColor
        /// property to get the new value.
        /// </summary>
        public delegate void ColorChange();

        #endregion Delegates

        #region Events

        /// <summary>
        /// Each colour has its own event so listeners can redraw only the affected preview; empty
        /// handlers allow raising without null checks.
        /// </summary>
        public event ColorChange IsSelectedColorAdChanged = () => { };

        public event ColorChange IsSelectedColorAnChanged = () => { };

        public event ColorChange IsSelectedColorIdChanged = () => { };

        public event ColorChange IsSelectedColorInChanged = () => { };

        #endregion Events

        #region Fields

        /// <summary>
        /// Backing field for ButtonIlluminationSensorDependedThreshold. Its setter also sets
        /// ThresholdTimeDateTextBoxesEnabled.
        /// </summary>
        private bool _buttonilluminationsensordependedthreshold;

        /// <summary>
        /// The constructor and DefaultSettings set this to 100, and the setter stores any int
        /// without a range check.
        /// </summary>
        private int _dayNightThreshold;

        /// <summary>
        /// The four selections refer to the same item instances that GenerateColors creates and
        /// ColorList holds, not to copies.
        /// </summary>
        private ColorIlluminationItem _selectedcolorAd;

        private ColorIlluminationItem _selectedcolorAn;

        private ColorIlluminationItem _selectedcolorId;
        private ColorIlluminationItem _selectedcolorIn;

        /// <summary>
        /// Inside this class every assignment to this flag sets it to true; only outside callers
        /// can set it to false.
        /// </summary>
        private bool _thresholdtimedatetextboxesenabled;

        /// <summary>
        /// The four time fields default to a window from 7:00 to 21:00, and their setters store any
        /// int without checking hour or minute ranges.
        /// </summary>
        private int _timedatehoursendperiod;

        private int _timedatehoursstartperiod;

        private int _timedateminutesendperiod;

        private int _timedateminutesstartperiod;

        /// <summary>
        /// False at start, so the list offers only the four basic colours until the flag is
        /// switched on.
        /// </summary>
        private bool _advanceColorList;

        #endregion Fields

        #region Constructors

        public ButtonIlluminationViewModel()
        {
            ThresholdTimeDateTextBoxesEnabled = true;

            // GetString looks up the key for the culture held by TranslationSource and falls back
            // to the neutral resources when that culture has no entry.
            ResourceManager lp = new ResourceManager("RECOVER.Languages.Language", Assembly.GetExecutingAssembly());
            string Translated = lp.GetString("IlluminationButton", TranslationSource.Instance.CurrentCulture);

            // Unlike the tooltip, the name is fixed English text and is not translated.
            ButtonName = "Button Illumination";
            ToolTipText = Translated;
            DayNightThreshold = 100;

            // The colour items must exist before the list is filled and before DefaultSettings
            // picks entries by index.
            GenerateColors();

            // Basic list: Off, Red, Green, Blue at indices 0 to 3. DefaultSettings and
            // UpdateColorList rely on Off being at index 0.
            ColorList = new ObservableCollection<ColorIlluminationItem>();

            ColorList.Add(Off);
            ColorList.Add(Red);
            ColorList.Add(Green);
            ColorList.Add(Blue);
            // AdvanceColorList is still false here, so this only runs the removal branch and
            // leaves the four basic colours.
            UpdateColorList();

            // Runs last, so every selection points at an item already in ColorList. The events it
            // raises reach only the empty default handlers, because no one can subscribe while the
            // constructor is still running.
            DefaultSettings();
        }

        #endregion Constructors

        #region Properties

        public bool ButtonIlluminationSensorDependedThreshold
        {
            get
            {
                return _buttonilluminationsensordependedthreshold;
            }

            // Any change re-enables the time/date boxes; the value itself does not disable them.
            set
            {
                _buttonilluminationsensordependedthreshold = value;
                NotifyPropertyChanged("ButtonIlluminationSensorDependedThreshold");
                ThresholdTimeDateTextBoxesEnabled = true;
            }
        }

        public string ButtonName { get; set; }

        /// <summary>
        /// This is a public field, so assigning it directly skips the ColorList change
        /// notification.
        /// </summary>
        public ObservableCollection<ColorIlluminationItem> _colorList;

        /// <summary>
        /// Replacing the collection raises a property change. Adding or removing items is reported
        /// through the collection's own change events, which is how UpdateColorList's Add and
        /// Remove calls reach the UI.
        /// </summary>
        public ObservableCollection<ColorIlluminationItem> ColorList
        {
            get
            {
                return _colorList;
            }

            set
            {
                _colorList = value;
                NotifyPropertyChanged("ColorList");
            }
        }

        public int DayNightThreshold
        {
            get
            {
                return _dayNightThreshold;
            }

            set
            {
                _dayNightThreshold = value;
                NotifyPropertyChanged("DayNightThreshold");
            }
        }

        public string IconPath { get; set; }

        /// <summary>
        /// The intensities are plain auto properties with no change notification. A bound view is
        /// not told when DefaultSettings sets them.
        /// </summary>
        public int IntensityAd { get; set; }

        public int IntensityAn { get; set; }

        public int IntensityId { get; set; }

        public int IntensityIn { get; set; }

        /// <summary>
        /// The setter has no equality check, so assigning the item already selected still raises
        /// the property change and then IsSelectedColorAdChanged.
        /// </summary>
        public ColorIlluminationItem SelectedColorAD
        {
            get
            {
                return _selectedcolorAd;
            }

            set
            {
                _selectedcolorAd = value;
                NotifyPropertyChanged("SelectedColorAD");
                IsSelectedColorAdChanged();
            }
        }

        public ColorIlluminationItem SelectedColorAN
        {
            get
            {
                return _selectedcolorAn;
            }

            set
            {
                _selectedcolorAn = value;
                NotifyPropertyChanged("SelectedColorAN");
                IsSelectedColorAnChanged();
            }
        }

        public ColorIlluminationItem SelectedColorID
        {
            get
            {
                return _selectedcolorId;
            }

            set
            {
                _selectedcolorId = value;
                NotifyPropertyChanged("SelectedColorID");
                IsSelectedColorIdChanged();
            }
        }

        public ColorIlluminationItem SelectedColorIN
        {
            get
            {
                return _selectedcolorIn;
            }

            set
            {
                _selectedcolorIn = value;
                NotifyPropertyChanged("SelectedColorIN");
                IsSelectedColorInChanged();
            }
        }

        public bool ThresholdTimeDateTextBoxesEnabled
        {
            get { return _thresholdtimedatetextboxesenabled; }
            set { _thresholdtimedatetextboxesenabled = value; NotifyPropertyChanged("ThresholdTimeDateTextBoxesEnabled"); }
        }

        public int TimeDateHoursEndPeriod
        {
            get
            {
                return _timedatehoursendperiod;
            }

            set
            {
                _timedatehoursendperiod = value;
                NotifyPropertyChanged("TimeDateHoursEndPeriod");
            }
        }

        public int TimeDateHoursStartPeriod
        {
            get
            {
                return _timedatehoursstartperiod;
            }

            set
            {
                _timedatehoursstartperiod = value;
                NotifyPropertyChanged("TimeDateHoursStartPeriod");
            }
        }

        public int TimeDateMinutesEndPeriod
        {
            get
            {
                return _timedateminutesendperiod;
            }

            set
            {
                _timedateminutesendperiod = value;
                NotifyPropertyChanged("TimeDateMinutesEndPeriod");
            }
        }

        public int TimeDateMinutesStartPeriod
        {
            get
            {
                return _timedateminutesstartperiod;
            }

            set
            {
                _timedateminutesstartperiod = value;
                NotifyPropertyChanged("TimeDateMinutesStartPeriod");
            }
        }

        public bool AdvanceColorList
        {
            get
            {
                return _advanceColorList;
            }

            // Each toggle adds or removes the extra colours; setting the value it has changes
            // nothing.
            set
            {
                if (_advanceColorList == value) return;
                _advanceColorList = value;
                NotifyPropertyChanged("AdvanceColorList");
                // This call comes after the field is set, because UpdateColorList reads
                // AdvanceColorList to choose between adding and removing.
                UpdateColorList();
            }
        }

        /// <summary>
        /// Each instance creates these items once, and the list and the selections hold these same
        /// references, so ColorList.Remove finds them.
        /// </summary>
        private ColorIlluminationItem Off;
        private ColorIlluminationItem White;
        private ColorIlluminationItem Red;
        private ColorIlluminationItem Green;
        private ColorIlluminationItem Blue;
        private ColorIlluminationItem Cyan;
        private ColorIlluminationItem Magenta;
        private ColorIlluminationItem Yellow;
        private ColorIlluminationItem Orange;
        private ColorIlluminationItem Pink;
        private ColorIlluminationItem Violet;
        /// <summary>
        /// AdvanceColor marks the extra colours: it is false for Off, Red, Green and Blue and true
        /// for the other seven. The brush and the three byte fields carry the same RGB values.
        /// </summary>
        private void GenerateColors()
        {
            Off = new ColorIlluminationItem { ColorName = "Off", Color = new SolidColorBrush(Color.FromRgb(0, 0, 0)), RedColor = 0, GreenColor = 0, BlueColor = 0, AdvanceColor = false };
            White = new ColorIlluminationItem { ColorName = "White", Color = new SolidColorBrush(Color.FromRgb(255, 255, 255)), RedColor = 255, GreenColor = 255, BlueColor = 255, AdvanceColor = true };
            Red = new ColorIlluminationItem { ColorName = "Red", Color = new SolidColorBrush(Color.FromRgb(255, 0, 0)), RedColor = 255, GreenColor = 0, BlueColor = 0, AdvanceColor = false };
            Green = new ColorIlluminationItem { ColorName = "Green", Color = new SolidColorBrush(Color.FromRgb(0, 255, 0)), RedColor = 0, GreenColor = 255, BlueColor = 0, AdvanceColor = false };
            Blue = new ColorIlluminationItem { ColorName = "Blue", Color = new SolidColorBrush(Color.FromRgb(0, 0, 255)), RedColor = 0, GreenColor = 0, BlueColor = 255, AdvanceColor = false };
            Cyan = new ColorIlluminationItem { ColorName = "Cyan", Color = new SolidColorBrush(Color.FromRgb(0, 255, 255)), RedColor = 0, GreenColor = 255, BlueColor = 255, AdvanceColor = true };
            Magenta = new ColorIlluminationItem { ColorName = "Magenta", Color = new SolidColorBrush(Color.FromRgb(255, 0, 255)), RedColor = 255, GreenColor = 0, BlueColor = 255, AdvanceColor = true };
            Yellow = new ColorIlluminationItem { ColorName = "Yellow", Color = new SolidColorBrush(Color.FromRgb(255, 255, 0)), RedColor = 255, GreenColor = 255, BlueColor = 0, AdvanceColor = true };
            Orange = new ColorIlluminationItem { ColorName = "Orange", Color = new SolidColorBrush(Color.FromRgb(255, 165, 0)), RedColor = 255, GreenColor = 165, BlueColor = 0, AdvanceColor = true };
            Pink = new ColorIlluminationItem { ColorName = "Pink", Color = new SolidColorBrush(Color.FromRgb(247, 120, 161)), RedColor = 247, GreenColor = 120, BlueColor = 161, AdvanceColor = true };
            Violet = new ColorIlluminationItem { ColorName = "Violet", Color = new SolidColorBrush(Color.FromRgb(141, 56, 201)), RedColor = 141, GreenColor = 56, BlueColor = 201, AdvanceColor = true };
        }

        /// <summary>
        /// Before extra colours are removed, any state set to one of them falls back to Off (index
        /// 0) so no selection points at an item no longer in the list.
        /// </summary>
        private void UpdateColorList()
        {
            if (AdvanceColorList)
            {
                // Items are added at the end, so Off, Red, Green and Blue keep indices 0 to 3 and
                // the extra colours follow from index 4. The setter's equality check stops this
                // branch from running twice in a row.
                ColorList.Add(White);
                ColorList.Add(Cyan);
                ColorList.Add(Magenta);
                ColorList.Add(Yellow);
                ColorList.Add(Orange);
                ColorList.Add(Pink);
                ColorList.Add(Violet);
            }
            else
            {
                if (SelectedColorAD != null)
                {
                    if (SelectedColorAD.AdvanceColor)
                    {
                        // ColorList[0] is still Off because it was added first and the removals
                        // below never touch it. For example, a state set to Pink becomes Off and
                        // its change event fires.
                        SelectedColorAD = ColorList[0];
                    }
                }
                if (SelectedColorAN != null)
                {
                    if (SelectedColorAN.AdvanceColor)
                    {
                        SelectedColorAN = ColorList[0];
                    }
                }
                if (SelectedColorID != null)
                {
                    if (SelectedColorID.AdvanceColor)
                    {
                        SelectedColorID = ColorList[0];
                    }
                }
                if (SelectedColorIN != null)
                {
                    if (SelectedColorIN.AdvanceColor)
                    {
                        SelectedColorIN = ColorList[0];
                    }
                }

                // Remove returns false and changes nothing when an item is not in the list, as
                // happens on the constructor's call when no extra colours were added.
                ColorList.Remove(White);
                ColorList.Remove(Cyan);
                ColorList.Remove(Magenta);
                ColorList.Remove(Yellow);
                ColorList.Remove(Orange);
                ColorList.Remove(Pink);
                ColorList.Remove(Violet);
            }
        }

        public string ToolTipText { get; set; }

        /// <summary>
        /// Darkens a colour by the missing intensity steps on a 0 to 10 scale, e.g. intensity 3
        /// darkens by 0.7 and intensity 10 by 0 (unchanged).
        /// </summary>
        public static System.Drawing.Color CalculateBrightness(byte r, byte g, byte b, int intesivity)
        {
            // Dividing by 10f avoids integer division, which would give 0 for every intensity from
            // 1 to 10. No clamping is done, so an intensity of 12 passes a factor of -0.2 on to
            // ControlPaint.Dark.
            int number = 10 - intesivity;
            float number1 = number / 10f;
            var myColor = System.Drawing.Color.FromArgb(r, g, b);
            // ControlPaint.Dark comes from Windows Forms and returns a System.Drawing.Color, not
            // the WPF colour type used by the brushes.
            var myRGBColor = ControlPaint.Dark(myColor, number1);

            return myRGBColor;
        }

        /// <summary>
        /// A negative factor scales towards black, a positive one moves towards white. E.g. 200
        /// with -0.25 gives 150; 100 with 0.5 gives 177.5, truncated to 177.
        /// </summary>
        public static System.Windows.Media.Color ChangeColorBrightness(byte r, byte g, byte b, float correctionFactor)
        {
            // FromArgb with three components sets alpha to 255, so the returned colour is always
            // opaque.
            var color = System.Drawing.Color.FromArgb(r, g, b);
            float red = color.R;
            float green = color.G;
            float blue = color.B;

            if (correctionFactor < 0)
            {
                // A factor of -0.25 becomes a multiplier of 0.75, and a factor of -1 gives 0
                // (black).
                correctionFactor = 1 + correctionFactor;
                red *= correctionFactor;
                green *= correctionFactor;
                blue *= correctionFactor;
            }
            else
            {
                // This moves each channel towards 255 by the given fraction, so a factor of 0
                // leaves the colour unchanged and a factor of 1 gives white.
                red = (255 - red) * correctionFactor + red;
                green = (255 - green) * correctionFactor + green;
                blue = (255 - blue) * correctionFactor + blue;
            }

            // The casts truncate rather than round.
            return System.Windows.Media.Color.FromArgb(color.A, (byte)red, (byte)green, (byte)blue);
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Must run after ColorList is filled: the indices pick Off, Red, Green and Blue in that
        /// order.
        /// </summary>
        private void DefaultSettings()
        {
            // Werte müssen bei neuem Button angeglichen werden
            IntensityAd = 10;
            // The Ad and Id states start at full intensity 10, and the An and In states start at
            // 3. Through CalculateBrightness these become darkening factors of 0 and 0.7.
            IntensityAn = 3;
            IntensityId = 10;
            IntensityIn = 3;
            // These indices select Off, Red, Green and Blue, and each assignment raises its own
            // colour event.
            SelectedColorAD = ColorList[0];
            SelectedColorAN = ColorList[1];
            SelectedColorID = ColorList[2];
            SelectedColorIN = ColorList[3];
            // The default time window runs from 7:00 to 21:00, the same values the fields are
            // documented with above.
            TimeDateHoursStartPeriod = 7;
            TimeDateMinutesStartPeriod = 0;
            TimeDateHoursEndPeriod = 21;
            TimeDateMinutesEndPeriod = 0;
            ThresholdTimeDateTextBoxesEnabled = true;
            DayNightThreshold = 100;
        }

        #endregion Methods
    }
}
