/*
 * View-model types for drawing a diagram: DiagramText holds a label's position, angle and text,
 * PieData holds an id and an amount, and DiagramNode holds a point with its canvas placement, a
 * date and time, day-span values and display settings. Most property setters store the value and
 * then call NotifyPropertyChanged with the property's own name, so bindings refresh on each
 * assignment, even when the value is unchanged. DiagramNode keeps Xmeaning and Ymeaning as text
 * copies of X and Y, rewritten whenever a coordinate is set. A few members are plain
 * auto-properties or public fields and raise no notification.
 */
using System;
using System.Windows;

namespace EarthSeasonsSelector.DiagramDiagram
{
    /// <summary>
    /// Label element; its base X, Y and meaning strings read as 0 and empty and ignore writes, so
    /// its placement is held only in TextX and TextY.
    /// </summary>
    public class DiagramText : DiagramObject
    {
        /// <summary>
        /// These backing fields are public, so writing them directly skips the notification the
        /// matching properties raise.
        /// </summary>
        public double _textX;
        public double _textY;
        public double _textAngle;
        public string _textText;

        public override double X { get => 0; set { } }
        public override string Xmeaning { get => ""; set { } }
        public override double Y { get => 0; set { } }
        public override string Ymeaning { get => ""; set { } }

        public double TextX
        {
            get => _textX;
            set
            {
                _textX = value;
                NotifyPropertyChanged(nameof(TextX));
            }
        }

        public double TextY
        {
            get => _textY;
            set
            {
                _textY = value;
                NotifyPropertyChanged(nameof(TextY));
            }
        }

        public double TextAngle
        {
            get => _textAngle;
            set
            {
                _textAngle = value;
                NotifyPropertyChanged(nameof(TextAngle));
            }
        }

        public string TextText
        {
            get => _textText;
            set
            {
                _textText = value;
                NotifyPropertyChanged(nameof(TextText));
            }
        }
    }

    /// <summary>
    /// Derives from ViewModelBase directly, not DiagramObject, so it has no name, flags or
    /// coordinates; only Amount notifies, while PieId is a plain auto-property.
    /// </summary>
    public class PieData : ViewModelBase
    {
        private double _amount;
        public int PieId { get; set; }

        public double Amount
        {
            get => _amount;
            set
            {
                _amount = value;
                NotifyPropertyChanged(nameof(Amount));
            }
        }
    }

    /// <summary>
    /// Point in the diagram; unlike DiagramText and DiagramConnector it stores real X and Y values
    /// and keeps their meaning strings as stored text.
    /// </summary>
    public class DiagramNode : DiagramObject
    {
        /// <summary>
        /// Starts visible, while ShowNodeImage starts hidden and LocalOpacity starts at 0.
        /// </summary>
        private Visibility _dayProperties = Visibility.Visible;
        private double _zindexbinding = 1;

        /// <summary>
        /// The step values are plain auto-properties, copied in by
        /// DiagramNodesDataSource.GetRandomNode, and raise no notification.
        /// </summary>
        public double XStepNode { get; set; }
        public double XStepValueNode { get; set; }
        public double YStepNode { get; set; }
        public double YStepValueNode { get; set; }

        /// <summary>
        /// Holds 99 until a caller sets it; nothing in this class changes it.
        /// </summary>
        public int PieNumber { get; set; } = 99;

        public double ArcAngleDeg
        {
            get => _arcAngleDeg;
            set
            {
                _arcAngleDeg = value;
                NotifyPropertyChanged(nameof(ArcAngleDeg));
            }
        }

        public double NodeImageAngle
        {
            get => _nodeImageAngle;
            set
            {
                _nodeImageAngle = value;
                NotifyPropertyChanged(nameof(NodeImageAngle));
            }
        }

        public Visibility ShowNodeImage
        {
            get => _showNodeImage;
            set
            {
                _showNodeImage = value;
                NotifyPropertyChanged(nameof(ShowNodeImage));
            }
        }

        /// <summary>
        /// Not kept in step with ArcAngleDeg and raises no notification; setting either leaves the
        /// other unchanged.
        /// </summary>
        public double ArcAngleRad { get; set; }

        public double Color1 { get; set; }
        public double Color2 { get; set; }
        public double Color3 { get; set; }

        public int Month
        {
            get => _month;
            set
            {
                _month = value;
                NotifyPropertyChanged(nameof(Month));
            }
        }

        public int Day
        {
            get => _day;
            set
            {
                _day = value;
                NotifyPropertyChanged(nameof(Day));
            }
        }

        public int Hour
        {
            get => _hour;
            set
            {
                _hour = value;
                NotifyPropertyChanged(nameof(Hour));
            }
        }

        public int Minute
        {
            get => _minute;
            set
            {
                _minute = value;
                NotifyPropertyChanged(nameof(Minute));
            }
        }

        public int DayOfYear
        {
            get => _dayOfYear;
            set
            {
                _dayOfYear = value;
                NotifyPropertyChanged(nameof(DayOfYear));
            }
        }

        public double StartOpacityOfText
        {
            get => _startopacityoftext;
            set
            {
                _startopacityoftext = value;
                NotifyPropertyChanged(nameof(StartOpacityOfText));
            }
        }

        public double CanvasLeft
        {
            get => _canvasleft;
            set
            {
                _canvasleft = value;
                NotifyPropertyChanged(nameof(CanvasLeft));
            }
        }

        public double CanvasBottom
        {
            get => _canvasbottom;
            set
            {
                _canvasbottom = value;
                NotifyPropertyChanged(nameof(CanvasBottom));
            }
        }

        public override double X
        {
            get => _x;
            set
            {
                _x = value;
                NotifyPropertyChanged(nameof(X));
                // X's notification fires first, then Xmeaning is overwritten with X.ToString() in
                // the current culture and notifies too; X = 12.5 gives "12.5", or "12,5" under a
                // comma-decimal culture, and any custom Xmeaning text is lost.
                Xmeaning = value.ToString();
            }
        }

        public DateTime AngleDate
        {
            get => _angleDate;
            set
            {
                _angleDate = value;
                NotifyPropertyChanged(nameof(AngleDate));
            }
        }

        public TimeSpan DayStart
        {
            get => _dayStart;
            set
            {
                _dayStart = value;
                NotifyPropertyChanged(nameof(DayStart));
            }
        }

        public TimeSpan DayEnd
        {
            get => _dayEnd;
            set
            {
                _dayEnd = value;
                NotifyPropertyChanged(nameof(DayEnd));
            }
        }
        public TimeSpan DayDuration
        {
            get => _dayDuration;
            set
            {
                _dayDuration = value;
                NotifyPropertyChanged(nameof(DayDuration));
            }
        }
        public Visibility DayProperties
        {
            get => _dayProperties;
            set
            {
                _dayProperties = value;
                NotifyPropertyChanged(nameof(DayProperties));
            }
        }

        /// <summary>
        /// Can be set on its own, but the next assignment to X replaces it.
        /// </summary>
        public override string Xmeaning
        {
            get => _xmeaning;
            set
            {
                _xmeaning = value;
                NotifyPropertyChanged(nameof(Xmeaning));
            }
        }

        public double ZindexBinding
        {
            get => _zindexbinding;
            set
            {
                _zindexbinding = value;
                NotifyPropertyChanged(nameof(ZindexBinding));
            }
        }

        public override double Y
        {
            get => _y;
            set
            {
                _y = value;
                NotifyPropertyChanged(nameof(Y));
                // As with X, Ymeaning becomes Y's text, so set Ymeaning after Y if custom text has
                // to survive.
                Ymeaning = value.ToString();
            }
        }

        public override string Ymeaning
        {
            get => _ymeaning;
            set
            {
                _ymeaning = value;
                NotifyPropertyChanged(nameof(Ymeaning));
            }
        }
        public int NumN { get; set; }

        private bool _isSelected { get; set; }

        /// <summary>
        /// This IsSelected and the IsEnabled below hide the DiagramObject properties of the same
        /// names instead of overriding them, so code holding a node as DiagramObject reads and
        /// writes the base's separate flags, which raise no notification.
        /// </summary>
        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                _isSelected = value;
                NotifyPropertyChanged(nameof(IsSelected));
            }
        }

        private bool _isenabled { get; set; }

        public bool IsEnabled
        {
            get => _isenabled;
            set
            {
                _isenabled = value;
                NotifyPropertyChanged(nameof(IsEnabled));
            }
        }
        public double LocalOpacity
        {
            get => _localOpacity;
            set
            {
                _localOpacity = value;
                NotifyPropertyChanged(nameof(LocalOpacity));
            }
        }

        private double _x;
        private double _canvasbottom;
        private double _canvasleft;
        private double _startopacityoftext;
        private string _xmeaning;
        private DateTime _angleDate;
        private TimeSpan _dayStart;
        private TimeSpan _dayEnd;
        private TimeSpan _dayDuration;
        private double _y;
        private string _ymeaning;
        /// <summary>
        /// These backing fields, down to _dayOfYear, are public; writing them directly changes the
        /// value without notifying bindings.
        /// </summary>
        public double _arcAngleDeg = 0;

        public double _nodeImageAngle = 0;
        public Visibility _showNodeImage = Visibility.Hidden;
        public int _month;
        public int _day;
        public int _hour;
        public int _minute;
        public int _dayOfYear;
        private double _localOpacity = 0;
    }
}
