using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows.Media;
using DayRoutine.DiagramAxis;
using DayRoutine.DiagramDiagram;

namespace DayRoutine
{
    /// <summary>
    /// View model of the day-routine diagram (DrView): the nodes over 24 hours, the connectors that
    /// chain them, the two axes and the rules for adding, dragging and deleting a node.
    /// X is in pixels of AreaWidth for XaxisMaxValue minutes; Y in pixels of AreaHeight for
    /// YaxisMaxValue units of the Y data type.
    /// </summary>
    public class DrViewModel : ViewModelBase
    {
        private readonly DiagramNodesDataSource _dataSource = new DiagramNodesDataSource();
        private double _areaWidth = 1200;
        private double _areaHeight = 340;
        private int _xaxisNumLevels = 288;
        private double _xaxisMaxValue = 1440;
        private int _yaxisNumLevels = 100;
        private double _yaxisMaxValue = 100;
        private double _yOffset;
        private bool _logaritmicScaling;
        private TypeOfYData _yDataType = TypeOfYData.Percent;
        private Color _colorTopTop = Colors.White, _colorTop = Colors.White, _colorTopMid = Colors.White,
            _colorBotMid = Colors.White, _colorBottom = Colors.White;
        private double _colorTopTopOffset = 1, _colorTopOffset = 1, _colorTopMidOffset = 0.66,
            _colorBotMidOffset = 0.33, _colorBotOffset;
        private double _wallpaperOpacity = 0.2;
        private string _xLabelText, _yLabelText;

        public DrViewModel()
        {
            CalculateXstep();
            CalculateYstep();
        }

        /// <summary> Raised when a drag ends; OldValueX and NewValueX tell where the node went </summary>
        public event Action<bool> IsDraggingCompleted;

        /// <summary> Raised when a node was added or deleted; NewValueX is -1 then </summary>
        public event Action<bool> NewPointWasCreatedOrDeleted;

        public ObservableCollection<DiagramNode> DiagramNodes { get; } = new ObservableCollection<DiagramNode>();
        public ObservableCollection<DiagramConnector> DiagramConnectors { get; } = new ObservableCollection<DiagramConnector>();
        public ObservableCollection<DiagramNode> LoadNodes { get; } = new ObservableCollection<DiagramNode>();
        public ObservableCollection<AxisObject> XAxisData { get; } = new ObservableCollection<AxisObject>();
        public ObservableCollection<AxisObject> YAxisData { get; } = new ObservableCollection<AxisObject>();

        /// <summary> X of the dragged node before the drag </summary>
        public double OldValueX { get; set; }
        /// <summary> X of the dragged node after the drag; -1 when no move is pending </summary>
        public double NewValueX { get; set; } = -1;

        public bool AllowNewPoints { get; set; } = true;
        /// <summary> Second permission for new points, set from the point limits of the page </summary>
        public bool AllowNewPoints2 { get; set; } = true;
        public int MaxNumberOfPoints { get; set; } = 60;
        public bool MovingInXdirection { get; set; } = true;
        public bool MovingInYdirection { get; set; } = true;
        /// <summary> When set, the first and last node of a curve can't be moved or deleted </summary>
        public bool EndsPointsAreDisabled { get; set; }
        /// <summary> Set off by the tunable-white page; Init adds no random nodes </summary>
        public bool LoadRandom { get; set; }
        /// <summary> When set, nodes are chained per DiagramLevel </summary>
        public bool MultiDiagramLevels { get; set; }
        /// <summary> Level a node added with the mouse gets </summary>
        public int NewNodeDiagramLevel { get; set; }

        public double AreaWidth
        {
            get => _areaWidth;
            set { _areaWidth = value; NotifyPropertyChanged(nameof(AreaWidth)); CalculateXstep(); }
        }

        public double AreaHeight
        {
            get => _areaHeight;
            set { _areaHeight = value; NotifyPropertyChanged(nameof(AreaHeight)); CalculateYstep(); }
        }

        public int XaxisNumLevels
        {
            get => _xaxisNumLevels;
            set { _xaxisNumLevels = value; CalculateXstep(); }
        }

        public double XaxisMaxValue
        {
            get => _xaxisMaxValue;
            set { _xaxisMaxValue = value; CalculateXstep(); }
        }

        public int YaxisNumLevels
        {
            get => _yaxisNumLevels;
            set { _yaxisNumLevels = value; CalculateYstep(); }
        }

        public double YaxisMaxValue
        {
            get => _yaxisMaxValue;
            set { _yaxisMaxValue = value; CalculateYstep(); }
        }

        /// <summary> Pixels of one X level </summary>
        public double XStep { get; set; }
        /// <summary> Minutes of one X level </summary>
        public double XStepValue { get; set; }
        /// <summary> Pixels of one Y level </summary>
        public double YStep { get; set; }
        /// <summary> Units of one Y level </summary>
        public double YStepValue { get; set; }

        public Color ColorTopTop { get => _colorTopTop; set { _colorTopTop = value; NotifyPropertyChanged(nameof(ColorTopTop)); } }
        public Color ColorTop { get => _colorTop; set { _colorTop = value; NotifyPropertyChanged(nameof(ColorTop)); } }
        public Color ColorTopMid { get => _colorTopMid; set { _colorTopMid = value; NotifyPropertyChanged(nameof(ColorTopMid)); } }
        public Color ColorBotMid { get => _colorBotMid; set { _colorBotMid = value; NotifyPropertyChanged(nameof(ColorBotMid)); } }
        public Color ColorBottom { get => _colorBottom; set { _colorBottom = value; NotifyPropertyChanged(nameof(ColorBottom)); } }
        public double ColorTopTopOffset { get => _colorTopTopOffset; set { _colorTopTopOffset = value; NotifyPropertyChanged(nameof(ColorTopTopOffset)); } }
        public double ColorTopOffset { get => _colorTopOffset; set { _colorTopOffset = value; NotifyPropertyChanged(nameof(ColorTopOffset)); } }
        public double ColorTopMidOffset { get => _colorTopMidOffset; set { _colorTopMidOffset = value; NotifyPropertyChanged(nameof(ColorTopMidOffset)); } }
        public double ColorBotMidOffset { get => _colorBotMidOffset; set { _colorBotMidOffset = value; NotifyPropertyChanged(nameof(ColorBotMidOffset)); } }
        public double ColorBotOffset { get => _colorBotOffset; set { _colorBotOffset = value; NotifyPropertyChanged(nameof(ColorBotOffset)); } }
        public double WallpaperOpacity { get => _wallpaperOpacity; set { _wallpaperOpacity = value; NotifyPropertyChanged(nameof(WallpaperOpacity)); } }
        public string XLabelText { get => _xLabelText; set { _xLabelText = value; NotifyPropertyChanged(nameof(XLabelText)); } }
        public string YLabelText { get => _yLabelText; set { _yLabelText = value; NotifyPropertyChanged(nameof(YLabelText)); } }

        public void CalculateXstep()
        {
            XStep = AreaWidth / XaxisNumLevels;
            XStepValue = XaxisMaxValue / XaxisNumLevels;
        }

        /// <summary> Y steps and labels follow every change of the range </summary>
        public void CalculateYstep()
        {
            YStep = AreaHeight / YaxisNumLevels;
            YStepValue = YaxisMaxValue / YaxisNumLevels;
            BuildYAxis();
        }

        /// <summary> Sets the Y data type and builds both axes </summary>
        public void Init(TypeOfYData typeOfYData)
        {
            CalculateXstep();
            ChangeYAxisData(typeOfYData);
            BuildXAxis();
        }

        /// <summary> Sets the Y axis range for the data type; existing nodes keep their pixels </summary>
        public void ChangeYAxisData(TypeOfYData typeOfYData)
        {
            _yDataType = typeOfYData;
            _yOffset = 0;
            _logaritmicScaling = false;
            switch (typeOfYData)
            {
                case TypeOfYData.Lux: SetYAxis(200, 1200); break;
                case TypeOfYData.Lumen: SetYAxis(200, 20000); break;
                case TypeOfYData.Kelvin: SetYAxis(100, 10000); break;
                case TypeOfYData.Kelvin16: _yOffset = 16000; SetYAxis(160, 16000); break;
                case TypeOfYData.Percent5: SetYAxis(20, 100); break;
                case TypeOfYData.Logaritmic: _logaritmicScaling = true; SetYAxis(100, 500); break;
                case TypeOfYData.ColorPreview: SetYAxis(310, 31000); break;
                default: SetYAxis(100, 100); break;
            }
        }

        private void SetYAxis(int numLevels, double maxValue)
        {
            _yaxisNumLevels = numLevels;
            _yaxisMaxValue = maxValue;
            CalculateYstep();
        }

        /// <summary> Pixels of a time; hours past 24 (as 100 for 24:00) end at the right edge </summary>
        public double ConvertXValue(double hours, double minutes)
        {
            var x = (hours * 60 + minutes) * AreaWidth / XaxisMaxValue;
            return Math.Max(0, Math.Min(AreaWidth, x));
        }

        /// <summary> Pixels of a Y value </summary>
        public double ConvertYValue(double value)
        {
            return value * AreaHeight / YaxisMaxValue;
        }

        public void AddStandardNode(double x, double y, string name)
        {
            AddStandardNode(x, y, name, true);
        }

        public void AddStandardNode(double x, double y, string name, bool isEnabled)
        {
            AddStandardNode(x, y, name, isEnabled, false, 0, 0, 0, 0, 0, false, true);
        }

        /// <summary> Adds a node carrying the four channel percentages of its colour </summary>
        public void AddStandardNode(double x, double y, string name, bool isEnabled, bool isNew, double color0,
            double color1, double color2, double color3, int diagramLevel, bool isSelected, bool showName)
        {
            var node = NewNode(x, y, name, isNew, diagramLevel);
            node.IsEnabled = isEnabled;
            node.IsSelected = isSelected;
            node.StartOpacityOfText = showName ? 1 : 0;
            node.Color0 = color0;
            node.Color1 = color1;
            node.Color2 = color2;
            node.Color3 = color3;
            DiagramNodes.Add(node);
        }

        /// <summary> Adds a node on a diagram level (0 or 1) </summary>
        public void AddStandardNodeLevels(double x, double y, string name, bool isNew, bool IsDiagramStatic, int level)
        {
            var node = NewNode(x, y, name, isNew, level);
            node.IsEnabled = !IsDiagramStatic;
            DiagramNodes.Add(node);
        }

        private DiagramNode NewNode(double x, double y, string name, bool isNew, int level)
        {
            // Steps, offset and scaling go first: the X and Y setters divide by them. X stays within
            // the diagram, as in ConvertXValue (a 24:00 point read as hour 100 ends at the right edge).
            return new DiagramNode
            {
                XStepNode = XStep,
                XStepValueNode = XStepValue,
                YStepNode = YStep,
                YStepValueNode = YStepValue,
                yOffset = _yOffset,
                LogaritmicScaling = _logaritmicScaling,
                CanvasLeft = 30,
                CanvasBottom = 10,
                Name = name,
                X = Math.Max(0, Math.Min(AreaWidth, x)),
                Y = y,
                IsNew = isNew,
                DiagramLevel = level,
                StartOpacityOfText = 1,
                DefaultNodeFill = level == 0 ? Brushes.Yellow : Brushes.Orange
            };
        }

        public void RemoveAll()
        {
            DiagramConnectors.Clear();
            DiagramNodes.Clear();
        }

        /// <summary> Orders the nodes by time, numbers them and chains them again </summary>
        public void SortNodes()
        {
            if (MultiDiagramLevels)
            {
                SortNodesDiagramLevels();
                return;
            }
            Reorder(DiagramNodes.OrderBy(n => n.X).ToList(), false);
        }

        /// <summary> Orders the nodes by level, then time, and chains each level apart </summary>
        public void SortNodesDiagramLevels()
        {
            Reorder(DiagramNodes.OrderBy(n => n.DiagramLevel).ThenBy(n => n.X).ToList(), true);
        }

        private void Reorder(List<DiagramNode> sorted, bool multiLevel)
        {
            DiagramNodes.Clear();
            for (var i = 0; i < sorted.Count; i++)
            {
                sorted[i].NumN = i + 1;
                DiagramNodes.Add(sorted[i]);
            }
            DiagramConnectors.Clear();
            if (sorted.Count == 0) return;
            foreach (var connector in _dataSource.GetRandomConnectors(sorted, multiLevel))
                DiagramConnectors.Add(connector);
        }

        public void EnableDisableAllPoints(bool isEnabled)
        {
            foreach (var node in DiagramNodes) node.IsEnabled = isEnabled;
        }

        public void EnableDisableAllConnectors(bool isEnabled)
        {
            foreach (var connector in DiagramConnectors) connector.IsEnabled = isEnabled;
        }

        /// <summary> Selects one node (the only selected one of the diagram) </summary>
        public void SelectNode(DiagramNode node)
        {
            foreach (var other in DiagramNodes) other.IsSelected = other == node;
        }

        /// <summary> First or last node of the node's level: it stays at its time </summary>
        private bool IsEndPoint(DiagramNode node)
        {
            var level = DiagramNodes.Where(n => n.DiagramLevel == node.DiagramLevel).ToList();
            return level.First() == node || level.Last() == node;
        }

        public bool CanDrag(DiagramNode node)
        {
            return node.IsEnabled && (MovingInXdirection || MovingInYdirection) && !(EndsPointsAreDisabled && IsEndPoint(node));
        }

        public void StartDrag(DiagramNode node)
        {
            OldValueX = node.X;
            node.IsDragging = true;
            node.ZindexBinding = 10;
        }

        /// <summary> Moves a dragged node within its neighbours' times and the area </summary>
        public void DragNode(DiagramNode node, double x, double y)
        {
            if (MovingInXdirection && !IsEndPoint(node))
            {
                var level = DiagramNodes.Where(n => n.DiagramLevel == node.DiagramLevel).ToList();
                var index = level.IndexOf(node);
                var min = level[index - 1].X + XStep;
                var max = level[index + 1].X - XStep;
                if (min <= max) node.X = Math.Max(min, Math.Min(max, x));
            }
            if (MovingInYdirection) node.Y = Math.Max(0, Math.Min(AreaHeight, y));
        }

        public void EndDrag(DiagramNode node)
        {
            node.IsDragging = false;
            node.IsDraggingComplete = true;
            node.ZindexBinding = 1;
            NewValueX = node.X;
            SortNodes();
            IsDraggingCompleted?.Invoke(true);
        }

        /// <summary> Adds a node where the user clicked, when new points are allowed </summary>
        public bool AddNode(double x, double y)
        {
            var level = DiagramNodes.Where(n => n.DiagramLevel == NewNodeDiagramLevel).ToList();
            if (!AllowNewPoints || !AllowNewPoints2 || level.Count >= MaxNumberOfPoints) return false;
            var node = NewNode(x, Math.Max(0, Math.Min(AreaHeight, y)), "Node" + (DiagramNodes.Count + 1), true, NewNodeDiagramLevel);
            // A node between the ends only: the first and last node keep the day's limits.
            if (level.Count > 1 && (node.X <= level.First().X || node.X >= level.Last().X)) return false;
            if (level.Any(n => n.X == node.X)) return false;
            node.IsEnabled = true;
            DiagramNodes.Add(node);
            SortNodes();
            NewValueX = -1;
            NewPointWasCreatedOrDeleted?.Invoke(true);
            return true;
        }

        /// <summary> Deletes a node that is not an end of its curve, when new points are allowed </summary>
        public bool DeleteNode(DiagramNode node)
        {
            if (!AllowNewPoints || !node.IsEnabled || IsEndPoint(node)) return false;
            DiagramNodes.Remove(node);
            SortNodes();
            NewValueX = -1;
            NewPointWasCreatedOrDeleted?.Invoke(false);
            return true;
        }

        private void BuildXAxis()
        {
            XAxisData.Clear();
            for (var hour = 0; hour <= 24; hour += 2)
            {
                var x = ConvertXValue(hour, 0);
                XAxisData.Add(new AxisData { X = x - 12, Y = -14, Yvalue = hour.ToString("00") + ":00" });
                XAxisData.Add(new AxisLines { Start = new AxisData { X = x, Y = 0 }, End = new AxisData { X = x, Y = AreaHeight } });
            }
        }

        private void BuildYAxis()
        {
            YAxisData.Clear();
            for (var i = 0; i <= 5; i++)
            {
                var y = AreaHeight * i / 5;
                var value = Math.Abs(_yOffset - YaxisMaxValue * i / 5);
                if (_logaritmicScaling) value = Math.Pow(2, Math.Log(1500, 2) + value / 100);
                YAxisData.Add(new AxisData { X = -28, Y = y - 6, Yvalue = Math.Round(value).ToString(CultureInfo.InvariantCulture) });
                YAxisData.Add(new AxisLines { Start = new AxisData { X = 0, Y = y }, End = new AxisData { X = AreaWidth, Y = y } });
            }
        }
    }
}
