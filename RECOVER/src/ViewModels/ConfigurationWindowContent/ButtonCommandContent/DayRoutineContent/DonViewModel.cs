/*
 * Drives a day-routine editor built from six DrViewModel diagrams: index 0 holds brightness,
 * indexes 1 to 4 hold four color channel percentages, and index 5 is a computed color preview that
 * cannot be edited. Drag and add/delete events from the editable diagrams reach the
 * DonViewModel_IsDraggingCompleted handlers. These handlers copy brightness moves into the
 * channels, rebuild the preview through RefreshPreviewDiagram and refresh the point counters in
 * MaxPointLimit. To build the preview, channel nodes are merged by X, each channel's gaps are
 * filled by linear interpolation, the result is resampled onto the preview's X grid, each point is
 * converted with LightAlgorithms, and points close to both neighbours are dropped. IsLoading is
 * raised during programmatic rebuilds so the handlers return early instead of reacting to changes
 * the code makes itself. LoadConfiguration, LoadDefaultConfiguration and ExportPoints convert
 * between hour/minute/value lists and node positions.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using DayRoutine;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using RECOVER.Infrastructure;
using RECOVER.Models;
using static RECOVER.Models.GlobalList;
using RECOVER.Views.ConfigurationWindowContent.ButtonCommandContent;

namespace RECOVER.ViewModels.ConfigurationWindowContent.ButtonCommandContent.DayRoutineContent
{
    public class DonViewModel : DayRoutineViewModelBase, IPageDayRoutineViewModel
    {
        #region Fields

        /// <summary>
        /// Drawing width and height for diagrams 0 to 4. The width also sets the X span used when
        /// placing loaded nodes, and it is the right-edge fallback X when interpolation finds no
        /// later value.
        /// </summary>
        private const int AreaWidth = 1200;
        private const int AreaHeight = 140;
        /// <summary>
        /// Enabled state given to brightness nodes whenever RefreshDiagramPoints or
        /// RefreshPreviewDiagram re-adds them. ApplyEditingMode sets it true in the two sensor
        /// modes and false in the other two.
        /// </summary>
        private bool _boolEnableDisableBrightnessNodes;
        /// <summary>
        /// Window and view model created by ChkColor and OverViewADay; each call replaces both with
        /// a new pair.
        /// </summary>
        private CheckColorWindow _conWindow;
        private CheckColorViewModel _cwvm;
        private bool _dayRoutineDonContentEnabled;
        private bool _dayRoutineDonContentProgressRingVisibleAndActive;
        private bool _donBrightnessEnabled;
        private int _doneonsensordependencesensormaxvalue;
        private bool _expertmodusdiagrams;
        private bool _expertmodusslider;
        private bool _lightsensordependence;
        private string _luxorlumens;
        /// <summary>
        /// _pp collects one entry per distinct X across the four channel diagrams. _pPsorted is
        /// that list ordered by X and gap-filled. _pPsorted2 is the same data resampled onto the
        /// preview's X grid. _pPsorted3 is the thinned copy of _pPsorted2 that becomes preview
        /// nodes.
        /// </summary>
        private List<PointPosition> _pp;
        private List<PointPosition> _pPsorted;
        private List<PointPosition> _pPsorted2;
        private List<PointPosition> _pPsorted3;
        /// <summary>
        /// When true, RefreshPreviewDiagram also clears the brightness diagram and rebuilds it from
        /// the channel values, whatever the current mode.
        /// </summary>
        public bool IsLoadingDefault = false;
        /// <summary>
        /// Guard for the drag and add/delete handlers: while true they return at once. It is a
        /// plain bool, not a counter, so a nested method that ends by clearing it leaves it false
        /// for the rest of its caller. For example, RefreshPreviewDiagram clears it before
        /// ApplyEditingMode has finished.
        /// </summary>
        public bool IsLoading = false;
        /// <summary>
        /// Snapshot of the brightness nodes that RefreshDiagramPoints takes before emptying the
        /// diagram, so their X and Y can be re-added.
        /// </summary>
        private List<DayRoutine.DiagramDiagram.DiagramNode> _oldDiagramNodesPositions;
        /// <summary>
        /// Node counts per diagram, refreshed by MaxPointLimit and bound for display. The brush
        /// fields below hold the matching counter colours, black or red.
        /// </summary>
        private int _brightnesPointsNumber;
        private int _diagram1PointsNumber;
        private int _diagram2PointsNumber;
        private int _diagram3PointsNumber;
        private int _diagram4PointsNumber;
        /// <summary>
        /// Made visible once the brightness diagram has more than 60 nodes and collapsed otherwise;
        /// only MaxPointLimit sets it.
        /// </summary>
        private System.Windows.Visibility _toManyPointsInDiagramVisibility = Visibility.Collapsed;
        public Brush _brightnesPointsNumberColor;
        public Brush _diagram1PointsNumberColor;
        public Brush _diagram2PointsNumberColor;
        public Brush _diagram3PointsNumberColor;
        public Brush _diagram4PointsNumberColor;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Builds and styles the six diagrams, sets the starting mode, then attaches the edit
        /// handlers. The order of these steps matters, as noted below.
        /// </summary>
        public DonViewModel()
        {
            // Opens the color check window for the node selected in the preview diagram.
            CheckColor = new RelayCommand(param => ChkColor());

            // Six empty slots; the entries stay null until LoadConfiguration or DefaultDon fills
            // the array.
            DefaultColorDataSet = new List<NodesPositions>[6];

            // Opens the color check window for the whole preview, with no node selected.
            PlayADay = new RelayCommand(param => OverViewADay());
            // Index layout used throughout: 0 is brightness. 1 to 4 are the channels whose values
            // land in the Y2200K, Y2700K, Y6000K and YBlue fields of PointPosition. 5 is the
            // preview.
            UCData = new DrViewModel[6];
            UCData[0] = new DrViewModel();
            UCData[1] = new DrViewModel();
            UCData[2] = new DrViewModel();
            UCData[3] = new DrViewModel();
            UCData[4] = new DrViewModel();
            UCData[5] = new DrViewModel();

            // Shared setup for the channel diagrams only. UCData.Length - 1 is 5, so the loop
            // covers indexes 1 to 4 and leaves 0 and 5 to their own setup below.
            for (var i = 1; i < UCData.Length-1; i++)
            {
                UCData[i].EndsPointsAreDisabled = false;
                UCData[i].XLabelText = "Time";
                UCData[i].AreaWidth = AreaWidth;
                UCData[i].AreaHeight = AreaHeight;
                UCData[i].Init(TypeOfYData.Percent);
                UCData[i].SortNodes();
            }

            UCData[0].XLabelText = "Time";
            UCData[0].YLabelText = "Brightness (Lux)";
            UCData[0].EndsPointsAreDisabled = false;
            UCData[0].AreaWidth = AreaWidth;
            UCData[0].AreaHeight = AreaHeight;
            // Brightness starts with a Lux Y axis; ApplyEditingMode switches it to Lumen whenever
            // the sensor option is off.
            UCData[0].Init(TypeOfYData.Lux);
            UCData[0].ColorTopOffset = 1;
            UCData[0].ColorTopMidOffset = 0.66;
            UCData[0].ColorBotMidOffset = 0.33;
            UCData[0].ColorBotOffset = 0;
            UCData[0].ColorTop = GlobalVars.KelvinDiagramBackgroundTop;
            UCData[0].ColorTopMid = GlobalVars.KelvinDiagramBackgroundTop;
            UCData[0].ColorBotMid = GlobalVars.KelvinDiagramBackgroundBottom;
            UCData[0].ColorBottom = GlobalVars.KelvinDiagramBackgroundBottom;
            UCData[0].WallpaperOpacity = GlobalVars.BrightnessDiagramBackgroundOpacity;
            UCData[0].SortNodes();
            
            // The preview is taller than the others (440 instead of 140) and fully locked: no end
            // points, no new points and no moves in either direction. RefreshPreviewDiagram
            // recreates its nodes from the channels on every rebuild.
            UCData[5].XLabelText = "Time";
            UCData[5].YLabelText = "Color Preview";
            UCData[5].AreaWidth = AreaWidth;
            UCData[5].AreaHeight = 440;
            UCData[5].Init(TypeOfYData.ColorPreview);
            UCData[5].ColorTopTopOffset =1;//Offset
            UCData[5].ColorTopOffset = 0.80; //Offset
            UCData[5].ColorTopMidOffset = 0.20; //Offset
            UCData[5].ColorBotMidOffset = 0.1; //Offset
            UCData[5].ColorBotOffset = 0; //Offset
            UCData[5].ColorTopTop = Color.FromRgb(178, 102, 255); //Color at offset
            UCData[5].ColorTop = Color.FromRgb(128, 168, 229); //Color at offset
            UCData[5].ColorTopMid = Color.FromRgb(255, 254, 255); //Color at offset
            UCData[5].ColorBotMid = Color.FromRgb(255, 234, 150); //Color at offset
            UCData[5].ColorBottom = Color.FromRgb(205, 103, 90); //Color at offset
            UCData[5].WallpaperOpacity = 0.8;
            UCData[5].EndsPointsAreDisabled = true;
            UCData[5].AllowNewPoints = false;
            UCData[5].MovingInXdirection = false;
            UCData[5].MovingInYdirection = false;
            UCData[5].SortNodes();

            UCData[1].ColorTopOffset = 1;
            UCData[1].ColorTopMidOffset = 0.66;
            UCData[1].ColorBotMidOffset = 0.33;
            UCData[1].ColorBotOffset = 0;
            UCData[1].ColorTopTop = GlobalVars.Percent2200DiagramBackgroundTop;
            UCData[1].ColorTop = GlobalVars.Percent2200DiagramBackgroundTop;
            UCData[1].ColorTopMid = GlobalVars.Percent2200DiagramBackgroundTop;
            UCData[1].ColorBotMid = GlobalVars.Percent2200DiagramBackgroundTop;
            UCData[1].ColorBottom = GlobalVars.Percent2200DiagramBackgroundBottom;
            UCData[1].WallpaperOpacity = GlobalVars.Percent2200DiagramBackgroundOpacity;

            UCData[1].XLabelText = "Time";
            UCData[1].YLabelText = "2200K (%)";

            UCData[2].ColorTopOffset = 1;
            UCData[2].ColorTopMidOffset = 0.66;
            UCData[2].ColorBotMidOffset = 0.33;
            UCData[2].ColorBotOffset = 0;
            UCData[2].ColorTopTop = GlobalVars.Percent2700DiagramBackgroundTop;
            UCData[2].ColorTop = GlobalVars.Percent2700DiagramBackgroundTop;
            UCData[2].ColorTopMid = GlobalVars.Percent2700DiagramBackgroundTop;
            UCData[2].ColorBotMid = GlobalVars.Percent2700DiagramBackgroundTop;
            UCData[2].ColorBottom = GlobalVars.Percent2700DiagramBackgroundBottom;
            UCData[2].WallpaperOpacity = GlobalVars.Percent2700DiagramBackgroundOpacity;
            UCData[2].XLabelText = "Time";
            UCData[2].YLabelText = "2700K (%)";

            UCData[3].ColorTopOffset = 1;
            UCData[3].ColorTopMidOffset = 0.66;
            UCData[3].ColorBotMidOffset = 0.33;
            UCData[3].ColorBotOffset = 0;
            UCData[3].ColorTopTop = GlobalVars.Percent6600DiagramBackgroundTop;
            UCData[3].ColorTop = GlobalVars.Percent6600DiagramBackgroundTop;
            UCData[3].ColorTopMid = GlobalVars.Percent6600DiagramBackgroundTop;
            UCData[3].ColorBotMid = GlobalVars.Percent6600DiagramBackgroundTop;
            UCData[3].ColorBottom = GlobalVars.Percent6600DiagramBackgroundBottom;
            UCData[3].WallpaperOpacity = GlobalVars.Percent6600DiagramBackgroundOpacity;
            UCData[3].XLabelText = "Time";
            UCData[3].YLabelText = "5700K (%)";

            UCData[4].ColorTopOffset = 1;
            UCData[4].ColorTopMidOffset = 0.66;
            UCData[4].ColorBotMidOffset = 0.33;
            UCData[4].ColorBotOffset = 0;
            UCData[4].ColorTopTop = GlobalVars.PercentBlueDiagramBackgroundTop;
            UCData[4].ColorTop = GlobalVars.PercentBlueDiagramBackgroundTop;
            UCData[4].ColorTopMid = GlobalVars.PercentBlueDiagramBackgroundTop;
            UCData[4].ColorBotMid = GlobalVars.PercentBlueDiagramBackgroundTop;
            UCData[4].ColorBottom = GlobalVars.PercentBlueDiagramBackgroundBottom;
            UCData[4].WallpaperOpacity = GlobalVars.PercentBlueDiagramBackgroundOpacity;
            UCData[4].XLabelText = "Time";
            UCData[4].YLabelText = "31000K (%)";

            // Setting this runs ApplyEditingMode, which sets up the brightness axis and editing
            // locks and builds the first preview. It comes after all diagram setup and before the
            // handlers are attached, so the handlers never see this first build.
            LightSensorDependence = false;
            // Drag completion and node creation or deletion go to the same handler for each
            // diagram, so adding or removing a node triggers the same sync and refresh as moving
            // one. The preview diagram gets no handler.
            UCData[0].IsDraggingCompleted += DonViewModel_IsDraggingCompletedBrightness;
            UCData[1].IsDraggingCompleted += DonViewModel_IsDraggingCompletedColor2200K;
            UCData[2].IsDraggingCompleted += DonViewModel_IsDraggingCompletedColor2700K;
            UCData[3].IsDraggingCompleted += DonViewModel_IsDraggingCompletedColor6500K;
            UCData[4].IsDraggingCompleted += DonViewModel_IsDraggingCompletedColorBlue;

            UCData[0].NewPointWasCreatedOrDeleted += DonViewModel_IsDraggingCompletedBrightness;
            UCData[1].NewPointWasCreatedOrDeleted += DonViewModel_IsDraggingCompletedColor2200K;
            UCData[2].NewPointWasCreatedOrDeleted += DonViewModel_IsDraggingCompletedColor2700K;
            UCData[3].NewPointWasCreatedOrDeleted += DonViewModel_IsDraggingCompletedColor6500K;
            UCData[4].NewPointWasCreatedOrDeleted += DonViewModel_IsDraggingCompletedColorBlue;

            // The busy ring starts hidden and the content enabled. RefreshPreviewDiagram and
            // RefreshColorDiagrams switch both around their work.
            DayRoutineDonContentProgressRingVisibleAndActive = false;
            DayRoutineDonContentEnabled = true;
        }

        #endregion Constructors

        #region Properties

        public ICommand CheckColor { get; set; }

        public bool DayRoutineDonContentEnabled
        {
            get { return _dayRoutineDonContentEnabled; }
            set
            {
                _dayRoutineDonContentEnabled = value;
                NotifyPropertyChanged("DayRoutineDonContentEnabled");
            }
        }

        public bool DayRoutineDonContentProgressRingVisibleAndActive
        {
            get
            {
                return _dayRoutineDonContentProgressRingVisibleAndActive;
            }
            set
            {
                _dayRoutineDonContentProgressRingVisibleAndActive = value;
                NotifyPropertyChanged("DayRoutineDonContentProgressRingVisibleAndActive");
            }
        }

        /// <summary>
        /// Hour/minute/value source lists, one per diagram index, that
        /// ConvertHourMinuteValueToNodePosition turns into nodes. LoadConfiguration or DefaultDon
        /// sets them.
        /// </summary>
        public List<NodesPositions>[] DefaultColorDataSet { get; set; }

        public bool DonBrightnessEnabled
        {
            get { return _donBrightnessEnabled; }
            set
            {
                _donBrightnessEnabled = value;
                NotifyPropertyChanged("DonBrightnessEnabled");
            }
        }

        public int DonEonSensorDependenceSensorMaxValue
        {
            get { return _doneonsensordependencesensormaxvalue; }
            set
            {
                _doneonsensordependencesensormaxvalue = value;
                NotifyPropertyChanged("DonEonSensorDependenceSensorMaxValue");
            }
        }

        /// <summary>
        /// Every set, even with an unchanged value, reapplies the editing mode and rebuilds the
        /// preview through ApplyEditingMode.
        /// </summary>
        public bool ExpertModusDiagrams
        {
            get { return _expertmodusdiagrams; }
            set
            {
                _expertmodusdiagrams = value;
                NotifyPropertyChanged("ExpertModusDiagrams");
                ApplyEditingMode();
            }
        }

        /// <summary>
        /// ApplyEditingMode sets this to the inverse of ExpertModusDiagrams.
        /// </summary>
        public bool ExpertModusSlider
        {
            get { return _expertmodusslider; }
            set
            {
                _expertmodusslider = value;
                NotifyPropertyChanged("ExpertModusSlider");
            }
        }

        /// <summary>
        /// Together with ExpertModusDiagrams, this picks one of the four editing modes in
        /// ApplyEditingMode.
        /// </summary>
        public bool LightSensorDependence
        {
            get
            {
                return _lightsensordependence;
            }
            set
            {
                _lightsensordependence = value;
                NotifyPropertyChanged("LightSensorDependence");
                ApplyEditingMode();
            }
        }

        public System.Windows.Visibility ToManyPointsInDiagramVisibility
        {
            get
            {
                return _toManyPointsInDiagramVisibility;
            }
            set
            {
                _toManyPointsInDiagramVisibility = value;
                NotifyPropertyChanged("ToManyPointsInDiagramVisibility");
            }
        }

        /// <summary>
        /// Unit text for the brightness axis: "Lux" in the sensor modes and "Lumen" otherwise, set
        /// by ApplyEditingMode.
        /// </summary>
        public string LuxOrLumens
        {
            get { return _luxorlumens; }
            set
            {
                _luxorlumens = value;
                NotifyPropertyChanged("LuxOrLumens");
            }
        }

        public int BrightnesPointsNumber
        {
            get { return _brightnesPointsNumber; }
            set
            {
                _brightnesPointsNumber = value;
                NotifyPropertyChanged("BrightnesPointsNumber");
            }
        }

        public int Diagram1PointsNumber
        {
            get { return _diagram1PointsNumber; }
            set
            {
                _diagram1PointsNumber = value;
                NotifyPropertyChanged("Diagram1PointsNumber");
            }
        }

        public int Diagram2PointsNumber
        {
            get { return _diagram2PointsNumber; }
            set
            {
                _diagram2PointsNumber = value;
                NotifyPropertyChanged("Diagram2PointsNumber");
            }
        }

        public int Diagram3PointsNumber
        {
            get { return _diagram3PointsNumber; }
            set
            {
                _diagram3PointsNumber = value;
                NotifyPropertyChanged("Diagram3PointsNumber");
            }
        }

        public int Diagram4PointsNumber
        {
            get { return _diagram4PointsNumber; }
            set
            {
                _diagram4PointsNumber = value;
                NotifyPropertyChanged("Diagram4PointsNumber");
            }
        }

        public Brush BrightnesPointsNumberColor
        {
            get
            {
                return _brightnesPointsNumberColor;
            }
            set
            {
                _brightnesPointsNumberColor = value;
                OnPropertyChanged("BrightnesPointsNumberColor");
            }
        }

        public Brush Diagram1PointsNumberColor
        {
            get
            {
                return _diagram1PointsNumberColor;
            }
            set
            {
                _diagram1PointsNumberColor = value;
                OnPropertyChanged("Diagram1PointsNumberColor");
            }
        }

        public Brush Diagram2PointsNumberColor
        {
            get
            {
                return _diagram2PointsNumberColor;
            }
            set
            {
                _diagram2PointsNumberColor = value;
                OnPropertyChanged("Diagram2PointsNumberColor");
            }
        }

        public Brush Diagram3PointsNumberColor
        {
            get
            {
                return _diagram3PointsNumberColor;
            }
            set
            {
                _diagram3PointsNumberColor = value;
                OnPropertyChanged("Diagram3PointsNumberColor");
            }
        }

        public Brush Diagram4PointsNumberColor
        {
            get
            {
                return _diagram4PointsNumberColor;
            }
            set
            {
                _diagram4PointsNumberColor = value;
                OnPropertyChanged("Diagram4PointsNumberColor");
            }
        }

        public ICommand PlayADay { get; set; }

        /// <summary>
        /// Six diagrams created in the constructor. Code here indexes 0 to 5 directly and stops
        /// loops at Length - 1 to skip the preview, so the array length must stay 6.
        /// </summary>
        public DrViewModel[] UCData { get; set; }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Applies one of four modes chosen by ExpertModusDiagrams and LightSensorDependence;
        /// exactly one branch runs. Without the sensor, the brightness axis shows Lumen and its
        /// nodes are locked and disabled. With the sensor, it shows Lux and its nodes are enabled:
        /// only vertical moves in simple mode, full editing with new points in expert mode.
        /// </summary>
        public void ApplyEditingMode()
        {
            IsLoading = true;
            if (!ExpertModusDiagrams && !LightSensorDependence)
            {
                LuxOrLumens = "Lumen";
                ExpertModusSlider = true;
                UCData[0].ChangeYAxisData(TypeOfYData.Lumen);
                UCData[0].AllowNewPoints = false;
                UCData[0].MovingInXdirection = false;
                UCData[0].MovingInYdirection = false;
                // In this mode the preview rebuild leaves the brightness diagram alone unless
                // IsLoadingDefault is set. RefreshDiagramPoints then re-adds the existing
                // brightness nodes.
                RefreshPreviewDiagram();
                RefreshDiagramPoints();
                // The flag changes only after RefreshDiagramPoints has re-added the nodes with its
                // previous value. The two EnableDisableAll calls that follow pass the new state to
                // the diagram.
                _boolEnableDisableBrightnessNodes = false;
                UCData[0].EnableDisableAllPoints(false);
                UCData[0].EnableDisableAllConnectors(false);
                UCData[0].YLabelText = "Brightness (Lum)";

            }

            if (!ExpertModusDiagrams && LightSensorDependence)
            {
                LuxOrLumens = "Lux";
                ExpertModusSlider = true;
                UCData[0].ChangeYAxisData(TypeOfYData.Lux);
                UCData[0].AllowNewPoints = false;
                UCData[0].MovingInXdirection = false;
                UCData[0].MovingInYdirection = true;
                RefreshPreviewDiagram();
                RefreshDiagramPoints();
                _boolEnableDisableBrightnessNodes = true;
                UCData[0].EnableDisableAllPoints(true);
                UCData[0].EnableDisableAllConnectors(true);
                UCData[0].YLabelText = "Brightness (Lux)";

            }

            // Expert mode without the sensor: RefreshPreviewDiagram clears the brightness diagram
            // and rebuilds one node per merged channel X from ProcToLumens. Brightness is
            // therefore derived here and kept read-only.
            if (ExpertModusDiagrams && !LightSensorDependence)
            {
                LuxOrLumens = "Lumen";
                ExpertModusSlider = false;
                UCData[0].ChangeYAxisData(TypeOfYData.Lumen);
                UCData[0].AllowNewPoints = false;
                UCData[0].MovingInXdirection = false;
                UCData[0].MovingInYdirection = false;
                UCData[0].SortNodes();
                RefreshPreviewDiagram();
                RefreshDiagramPoints();
                _boolEnableDisableBrightnessNodes = false;
                UCData[0].EnableDisableAllPoints(false);
                UCData[0].EnableDisableAllConnectors(false);
                UCData[0].YLabelText = "Brightness (Lum)";
            }

            // Expert mode with the sensor is the only mode that lets the user add brightness nodes
            // and move them sideways. RefreshColorDiagrams copies those sideways moves into the
            // channels.
            if (ExpertModusDiagrams && LightSensorDependence)
            {
                LuxOrLumens = "Lux";
                ExpertModusSlider = false;
                UCData[0].ChangeYAxisData(TypeOfYData.Lux);
                UCData[0].AllowNewPoints = true;
                UCData[0].MovingInXdirection = true;
                UCData[0].MovingInYdirection = true;
                RefreshPreviewDiagram();
                RefreshDiagramPoints();
                _boolEnableDisableBrightnessNodes = true;
                UCData[0].EnableDisableAllPoints(true);
                UCData[0].EnableDisableAllConnectors(true);
                UCData[0].YLabelText = "Brightness (Lux)";
            }

            // Counts and limit state depend on the mode, so they are recomputed after the branch
            // has run.
            MaxPointLimit();
            IsLoading = false;
        }

        /// <summary>
        /// In each of diagrams 0 to 4, keeps only the nodes at the first or last node's X, removes
        /// every point in between, then rebuilds the preview. Each diagram needs at least one node,
        /// since First and Last throw on an empty sequence.
        /// </summary>
        public void ClearPointData()
        {
            IsLoading = true;
            for (int i = 0; i < UCData.Length - 1; i++)
            {
                var lastPoint = UCData[i].DiagramNodes.Last();
                var firstPoint = UCData[i].DiagramNodes.First();
                // The loop walks a ToList copy, so nodes can be removed from DiagramNodes while
                // iterating. A node sharing either end's X is kept, so several nodes stacked at an
                // end all survive.
                var listToManyPoints = UCData[i].DiagramNodes.ToList();
                foreach (var dpoint in listToManyPoints.Where(dpoint => (dpoint.X != firstPoint.X & dpoint.X != lastPoint.X)))
                    UCData[i].DiagramNodes.Remove(dpoint);

                UCData[i].SortNodes();
            }

            // IsLoading is cleared before the refresh, which raises and clears it again on its
            // own.
            IsLoading = false;
            RefreshPreviewDiagram();
            MaxPointLimit();
        }

        /// <summary>
        /// Fills a new six-list array from diagrams 0 to 4, one entry per node in the diagram's
        /// current order. Entry 5 stays empty; the preview is rebuilt from the channels on load.
        /// The output has the same shape that LoadConfiguration accepts.
        /// </summary>
        public void ExportPoints(out List<NodesPositions>[] defaultColorDataSet)
        {
            defaultColorDataSet = new List<NodesPositions>[6];
            defaultColorDataSet[0] = new List<NodesPositions>();
            defaultColorDataSet[1] = new List<NodesPositions>();
            defaultColorDataSet[2] = new List<NodesPositions>();
            defaultColorDataSet[3] = new List<NodesPositions>();
            defaultColorDataSet[4] = new List<NodesPositions>();
            defaultColorDataSet[5] = new List<NodesPositions>();

            for (int i = 0; i < UCData[0].DiagramNodes.Count; i++)
            {
                // Hour and minutes are read back from the node's Xmeaning text. Value is its
                // Ymeaning converted to double, in the diagram's own Y units.
                GetTimeFromNode(UCData[0].DiagramNodes[i], out double hour, out double minutes);
                defaultColorDataSet[0].Add(new NodesPositions
                {
                    Hour = hour,
                    Minutes = minutes,
                    Value =
                        Convert.ToDouble(UCData[0].DiagramNodes[i].Ymeaning)
                });
            }

            for (int i = 0; i < UCData[1].DiagramNodes.Count; i++)
            {
                GetTimeFromNode(UCData[1].DiagramNodes[i], out double hour, out double minutes);
                defaultColorDataSet[1].Add(new NodesPositions
                {
                    Hour = hour,
                    Minutes = minutes,
                    Value = Convert.ToDouble(UCData[1].DiagramNodes[i].Ymeaning)
                });
            }

            for (int i = 0; i < UCData[2].DiagramNodes.Count; i++)
            {
                GetTimeFromNode(UCData[2].DiagramNodes[i], out double hour, out double minutes);
                defaultColorDataSet[2].Add(new NodesPositions
                {
                    Hour = hour,
                    Minutes = minutes,
                    Value = Convert.ToDouble(UCData[2].DiagramNodes[i].Ymeaning)
                });
            }

            for (int i = 0; i < UCData[3].DiagramNodes.Count; i++)
            {
                GetTimeFromNode(UCData[3].DiagramNodes[i], out double hour, out double minutes);
                defaultColorDataSet[3].Add(new NodesPositions
                {
                    Hour = hour,
                    Minutes = minutes,
                    Value = Convert.ToDouble(UCData[3].DiagramNodes[i].Ymeaning)
                });
            }

            for (int i = 0; i < UCData[4].DiagramNodes.Count; i++)
            {
                GetTimeFromNode(UCData[4].DiagramNodes[i], out double hour, out double minutes);
                defaultColorDataSet[4].Add(new NodesPositions
                {
                    Hour = hour,
                    Minutes = minutes,
                    Value = Convert.ToDouble(UCData[4].DiagramNodes[i].Ymeaning)
                });
            }
        }

        /// <summary>
        /// Replaces all diagrams with the given data. It expects at least five lists. The last
        /// array entry is never read, because ConvertHourMinuteValueToNodePosition stops before it.
        /// </summary>
        public void LoadConfiguration(List<NodesPositions>[] dataList)
        {
            // The array is kept by reference as DefaultColorDataSet.
            // ConvertHourMinuteValueToNodePosition then empties all six diagrams and fills 0 to 4
            // from it.
            IsLoading = true;
            DefaultColorDataSet = dataList;
            ConvertHourMinuteValueToNodePosition();

            // The preview is rebuilt from the freshly loaded channel nodes. This call clears
            // IsLoading itself, so MaxPointLimit runs with the flag already off.
            RefreshPreviewDiagram();
            MaxPointLimit();
            IsLoading = false;
        }

        public void LoadDefaultConfiguration()
        {
            IsLoading = true;
            // DefaultDon only swaps the source lists; nothing reaches the diagrams until the
            // conversion call below.
            DefaultDon();
            IsLoading = true;
            ConvertHourMinuteValueToNodePosition();
            IsLoading = true;
            // Setting this runs ApplyEditingMode, which rebuilds the preview and the brightness nodes
            // for the mode without the sensor.
            LightSensorDependence = false;
            MaxPointLimit();
            IsLoading = false;
        }

        /// <summary>
        /// Opens a CheckColorWindow for the node selected in the preview, passing a snapshot list
        /// of all preview nodes plus the selected one. With nothing selected, it shows a localized
        /// error dialog instead.
        /// </summary>
        private void ChkColor()
        {
            // An index of -1 means no preview node is selected, which leads to the error branch.
            var index = UCData[5].DiagramNodes.IndexOf(
                UCData[5].DiagramNodes.FirstOrDefault(x => x.IsSelected == true));

            if (index != -1)
            {
                IEnumerable<DayRoutine.DiagramDiagram.DiagramNode> tmpdata = UCData[5].DiagramNodes;
                // A new list, so later rebuilds of the preview do not change what the window was
                // given; the node objects themselves are shared.
                List<DayRoutine.DiagramDiagram.DiagramNode> l = new List<DayRoutine.DiagramDiagram.DiagramNode>(tmpdata);
                _cwvm = new CheckColorViewModel
                {
                    PlayADayCommands = true,
                    PointsList = l,
                    SelectedPointValue = UCData[5].DiagramNodes[index]
                };
                _conWindow = new CheckColorWindow { DataContext = _cwvm };
                _conWindow.Show();
            }
            else
            {
                // Title and message come from the RECOVER.Languages.Language resources, in the
                // current translation culture.
                ResourceManager rm = new ResourceManager("RECOVER.Languages.Language", Assembly.GetExecutingAssembly());
                string title = rm.GetString("Error", TranslationSource.Instance.CurrentCulture);
                string message = rm.GetString("NoSelectedPointInTemperaturePreviewDiagram", TranslationSource.Instance.CurrentCulture);
                // The dialog is shown on the UI thread through the dispatcher, on whichever
                // MetroWindow is active. If no window is active, nothing is shown.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    var window = Application.Current.Windows.OfType<MetroWindow>().FirstOrDefault(x => x.IsActive);
                    window?.ShowMessageAsync(title, message);
                });
            }


        }

        /// <summary>
        /// Rebuilds the diagrams from DefaultColorDataSet. All six are emptied first, the preview
        /// included, but only lists 0 to 4 become nodes, so the preview stays empty until
        /// RefreshPreviewDiagram runs. Each of lists 0 to 4 must be non-null.
        /// </summary>
        private void ConvertHourMinuteValueToNodePosition()
        {
            for (int i = 0; i < UCData.Length; i++)
            {
                UCData[i].RemoveAll();
            }

            for (int j = 0; j < DefaultColorDataSet.Length - 1; j++)
            {
                for (int i = 0; i < DefaultColorDataSet[j].Count; i++)
                {
                    // Time becomes minutes since midnight, scaled onto the fixed width of 1200.
                    // For example, 6:30 is 390 minutes; with an X axis maximum of 1440 that gives
                    // x = 390 * 1200 / 1440 = 325.
                    double minutesToHorizont =
                        (DefaultColorDataSet[j][i].Hour * 60 + DefaultColorDataSet[j][i].Minutes);
                    double x = minutesToHorizont * AreaWidth / UCData[j].XaxisMaxValue;
                    // Values scale against the diagram's height the same way: 50 on a 140-high
                    // diagram with a Y maximum of 100 gives y = 70.
                    double y = DefaultColorDataSet[j][i].Value * UCData[j].AreaHeight / UCData[j].YaxisMaxValue;
                    // Nodes are named Node1, Node2 and so on from the count before each add.
                    string xtext = "Node" + (UCData[j].DiagramNodes.Count + 1);
                    UCData[j].AddStandardNode(x, y,xtext);
                }
                
                // Sorting after the batch puts the nodes in X order, whatever order the list had.
                UCData[j].SortNodes();
            }
        }

        /// <summary>
        /// Entries 0 to 4 end up referring to the GlobalList default lists themselves, replacing
        /// the empty lists created just before them; entry 5 stays an empty list.
        /// </summary>
        private void DefaultDon()
        {
            DefaultColorDataSet = new List<NodesPositions>[6];
            DefaultColorDataSet[0] = new List<NodesPositions>();
            DefaultColorDataSet[1] = new List<NodesPositions>();
            DefaultColorDataSet[2] = new List<NodesPositions>();
            DefaultColorDataSet[3] = new List<NodesPositions>();
            DefaultColorDataSet[4] = new List<NodesPositions>();
            DefaultColorDataSet[5] = new List<NodesPositions>();

            DefaultColorDataSet[0] = GlobalList.DynamicBrightness;
            DefaultColorDataSet[1] = GlobalList.Dynamic2200K;
            DefaultColorDataSet[2] = GlobalList.Dynamic2700K;
            DefaultColorDataSet[3] = GlobalList.Dynamic6600K;
            DefaultColorDataSet[4] = GlobalList.DynamicBlue;
        }

        /// <summary>
        /// Handles drag, add and delete on the brightness diagram, and always refreshes the counts.
        /// In expert mode without the sensor, brightness is derived from the channels, so nothing
        /// is synced back. Otherwise a sideways move is copied to the channel nodes at the old X
        /// and the preview is rebuilt.
        /// </summary>
        private void DonViewModel_IsDraggingCompletedBrightness(bool value)
        {
            // Ignore events caused by the code's own rebuilds, which raise IsLoading.
            if (IsLoading) return;
            MaxPointLimit();

            if (ExpertModusDiagrams && !LightSensorDependence)
            {
                return;
            }

            // The channels are synced before the preview is rebuilt, so the preview uses the moved
            // positions.
            RefreshColorDiagrams();
            CheckRefreshPreviewDiagramIsWorking();
        }

        /// <summary>
        /// Channel edits rebuild the preview only in expert mode; in simple mode the preview is
        /// left as it was and only the counts are updated. The other three channel handlers below
        /// behave the same way.
        /// </summary>
        private void DonViewModel_IsDraggingCompletedColor2200K(bool value)
        {
            if (IsLoading) return;
            if (ExpertModusDiagrams)
            {
                CheckRefreshPreviewDiagramIsWorking();
            }
            MaxPointLimit();
        }

        private void DonViewModel_IsDraggingCompletedColor2700K(bool value)
        {
            if (IsLoading) return;
            if (ExpertModusDiagrams)
            {
                CheckRefreshPreviewDiagramIsWorking();
            }
            MaxPointLimit();
        }

        private void DonViewModel_IsDraggingCompletedColor6500K(bool value)
        {
            if (IsLoading) return;
            if (ExpertModusDiagrams)
            {
                CheckRefreshPreviewDiagramIsWorking();
            }
            MaxPointLimit();
        }
        private void DonViewModel_IsDraggingCompletedColorBlue(bool value)
        {
            if (IsLoading) return;
            if (ExpertModusDiagrams)
            {
                CheckRefreshPreviewDiagramIsWorking();
            }
            MaxPointLimit();
        }

        /// <summary>
        /// Thin wrapper through which every edit handler reaches RefreshPreviewDiagram.
        /// </summary>
        private void CheckRefreshPreviewDiagramIsWorking()
        {
            RefreshPreviewDiagram();
        }

        /// <summary>
        /// Stores the new state in _boolEnableDisableBrightnessNodes, so later rebuilds of the
        /// brightness nodes keep it, and applies it to every node present now.
        /// </summary>
        private void EnableDisableBrightnessNodes(bool isEnabled)
        {
            _boolEnableDisableBrightnessNodes = isEnabled;

            for (int i = 0; i < UCData[0].DiagramNodes.Count; i++)
            {
                UCData[0].DiagramNodes[i].IsEnabled =
                        isEnabled;
            }
        }

        /// <summary>
        /// Splits the node's Xmeaning at ':' into hour and minutes; for example "6:30" gives 6 and
        /// 30. The text must contain ':', or reading the minutes part fails. The hour is parsed
        /// with the invariant culture and the minutes with the current culture.
        /// </summary>
        private void GetTimeFromNode(DayRoutine.DiagramDiagram.DiagramNode node, out double hour, out double minutes)
        {
            string[] tmpTime;
            tmpTime = node.Xmeaning.Split(':');

            if (tmpTime[0] == "1.00")
            {
                tmpTime[0] = "100";
            }

            hour = Convert.ToDouble(tmpTime[0], CultureInfo.InvariantCulture);
            minutes = Convert.ToDouble(tmpTime[1]);
        }

        /// <summary>
        /// Opens the color check window for the whole preview with a snapshot of its nodes. Unlike
        /// ChkColor, it sets neither PlayADayCommands nor SelectedPointValue.
        /// </summary>
        private void OverViewADay()
        {
            IEnumerable<DayRoutine.DiagramDiagram.DiagramNode> tmpdata = UCData[5].DiagramNodes;
            List<DayRoutine.DiagramDiagram.DiagramNode> l = new List<DayRoutine.DiagramDiagram.DiagramNode>(tmpdata);

            if (l != null)
            {
                _cwvm = new CheckColorViewModel();
                _cwvm.PointsList = l;
                _conWindow = new CheckColorWindow();
                _conWindow.DataContext = _cwvm;
                _conWindow.Show();
            }
        }

        /// <summary>
        /// Copies a sideways move of a brightness node into the four channel diagrams.
        /// UCData[0].NewValueX of -1 means no move is pending. Otherwise, in each channel the node
        /// whose X exactly equals OldValueX moves to NewValueX and that channel is resorted; a
        /// channel with no node at the old X is left unchanged.
        /// </summary>
        private void RefreshColorDiagrams()
        {
            // IsLoading stays raised while channel nodes are moved and resorted, so any handler
            // triggered by those changes returns early.
            IsLoading = true;
            DayRoutineDonContentProgressRingVisibleAndActive = true;
            DayRoutineDonContentEnabled = false;

            var OldXvalue = UCData[0].OldValueX;

            if (UCData[0].NewValueX != -1)
            {
                var iP2200 = UCData[1].DiagramNodes.IndexOf(
                UCData[1].DiagramNodes.FirstOrDefault(x => x.X == OldXvalue));

                if (iP2200 != -1)
                {
                    UCData[1].DiagramNodes[iP2200].X = UCData[0].NewValueX;
                    UCData[1].SortNodes();
                }

                var iP2700 = UCData[2].DiagramNodes.IndexOf(
                UCData[2].DiagramNodes.FirstOrDefault(x => x.X == OldXvalue));

                if (iP2700 != -1)
                {
                    UCData[2].DiagramNodes[iP2700].X = UCData[0].NewValueX;
                    UCData[2].SortNodes();
                }

                var iP6000 = UCData[3].DiagramNodes.IndexOf(
                UCData[3].DiagramNodes.FirstOrDefault(x => x.X == OldXvalue));

                if (iP6000 != -1)
                {
                    UCData[3].DiagramNodes[iP6000].X = UCData[0].NewValueX;
                    UCData[3].SortNodes();
                }

                var iPBlue = UCData[4].DiagramNodes.IndexOf(
                UCData[4].DiagramNodes.FirstOrDefault(x => x.X == OldXvalue));

                if (iPBlue != -1)
                {
                    UCData[4].DiagramNodes[iPBlue].X = UCData[0].NewValueX;
                    UCData[4].SortNodes();
                }

                // Reset so that a later call without a new move does not repeat this one.
                UCData[0].NewValueX = -1;

            }

            DayRoutineDonContentProgressRingVisibleAndActive = false;
            DayRoutineDonContentEnabled = true;
            IsLoading = false;
        }

        /// <summary>
        /// Re-adds every brightness node at its current X and Y, so each takes the current
        /// _boolEnableDisableBrightnessNodes value as its enabled state. The snapshot is needed
        /// because RemoveAll empties the diagram before the re-adding.
        /// </summary>
        private void RefreshDiagramPoints()
        {
            IsLoading = true;
            _oldDiagramNodesPositions = new List<DayRoutine.DiagramDiagram.DiagramNode>();
            if (UCData[0].DiagramNodes.Count != 0)
            {
                for (int i = 0; i < UCData[0].DiagramNodes.Count; i++)
                {
                    _oldDiagramNodesPositions.Add(UCData[0].DiagramNodes[i]);
                }
            }
            UCData[0].RemoveAll();

            for (int i = 0; i < _oldDiagramNodesPositions.Count; i++)
            {
                string nodetext = "Node" + i + 1;
                UCData[0].AddStandardNode(_oldDiagramNodesPositions[i].X, _oldDiagramNodesPositions[i].Y, nodetext,
                    _boolEnableDisableBrightnessNodes);
            }

            UCData[0].SortNodes();
            IsLoading = false;
        }

        /// <summary>
        /// Rebuilds the preview diagram from channels 1 to 4 in four stages: merge nodes by X, fill
        /// gaps by interpolation, resample onto the preview's X grid and fill again, then convert
        /// to preview values and thin them. In expert mode without the sensor, or when
        /// IsLoadingDefault is set, it also rebuilds the brightness diagram from the merged points.
        /// </summary>
        private void RefreshPreviewDiagram()
        {
            IsLoading = true;
            DayRoutineDonContentProgressRingVisibleAndActive = true;
            DayRoutineDonContentEnabled = false;

            UCData[5].RemoveAll();
            // The brightness diagram is cleared here only in the cases where it is rebuilt from
            // channel values further down.
            if ((!LightSensorDependence && ExpertModusDiagrams) || IsLoadingDefault)
            {
                UCData[0].RemoveAll();
            }

            _pp = new List<PointPosition>();

            // Merge step: one PointPosition per distinct X across channels 1 to 4. A node at an X
            // already present fills that channel's slot. A new X takes the node's value in its own
            // channel and the marker 100000, meaning no value yet, in the other three. For
            // example, channel 1 nodes at 0, 600, 1200 and channel 2 nodes at 0, 300, 1200 give
            // four entries, with channel 1 marked at 300 and channel 2 marked at 600.
            for (int i = 1; i < UCData.Length - 1; i++)
            {
                for (int j = 0; j < UCData[i].DiagramNodes.Count; j++)
                {
                    if (_pp.Any(item => item.X == UCData[i].DiagramNodes[j].X))
                    {
                        var zaehler = _pp.FindIndex(item => item.X == UCData[i].DiagramNodes[j].X);

                        if (i == 1)
                            _pp[zaehler].Y2200K = Convert.ToDouble(UCData[i].DiagramNodes[j].Ymeaning);

                        if (i == 2)
                            _pp[zaehler].Y2700K = Convert.ToDouble(UCData[i].DiagramNodes[j].Ymeaning);

                        if (i == 3)
                            _pp[zaehler].Y6000K = Convert.ToDouble(UCData[i].DiagramNodes[j].Ymeaning);

                        if (i == 4)
                            _pp[zaehler].YBlue = Convert.ToDouble(UCData[i].DiagramNodes[j].Ymeaning);
                    }
                    else
                    {
                        if (i == 1)
                            _pp.Add(new PointPosition
                            {
                                X = UCData[i].DiagramNodes[j].X,
                                Y2200K = Convert.ToDouble(UCData[i].DiagramNodes[j].Ymeaning),
                                Y2700K = 100000,
                                Y6000K = 100000,
                                YBlue = 100000
                            });

                        if (i == 2)
                            _pp.Add(new PointPosition
                            {
                                X = UCData[i].DiagramNodes[j].X,
                                Y2200K = 100000,
                                Y2700K = Convert.ToDouble(UCData[i].DiagramNodes[j].Ymeaning),
                                Y6000K = 100000,
                                YBlue = 100000
                            });

                        if (i == 3)
                            _pp.Add(new PointPosition
                            {
                                X = UCData[i].DiagramNodes[j].X,
                                Y2200K = 100000,
                                Y2700K = 100000,
                                Y6000K = Convert.ToDouble(UCData[i].DiagramNodes[j].Ymeaning),
                                YBlue = 100000
                            });

                        if (i == 4)
                            _pp.Add(new PointPosition
                            {
                                X = UCData[i].DiagramNodes[j].X,
                                Y2200K = 100000,
                                Y2700K = 100000,
                                Y6000K = 100000,
                                YBlue = Convert.ToDouble(UCData[i].DiagramNodes[j].Ymeaning)
                            });
                    }
                }
            }

            // Ordered by X, so each entry's list neighbours are its neighbours along the X axis.
            _pPsorted = new List<PointPosition>();
            _pPsorted = _pp.OrderBy(x => x.X).ToList();

            // Gap fill: for every entry except the first and last, each marked channel gets a
            // value on the line between the previous entry and the next entry with a real value
            // for that channel. For example, channel 1 at X 0 = 10 and X 600 = 40 gives X 300 the
            // value CalculateValueWithoutPoint(0, 600, 10, 40, 300) = 25. Filling runs left to
            // right, so the previous entry already holds a filled value.
            for (int i = 0; i < _pPsorted.Count; i++)
            {
                if (i == 0)
                {
                    continue;
                }

                if (i != 0 & i != _pPsorted.Count - 1)
                {
                    if (i != 0 & i != _pPsorted.Count - 1)
                    {
                        var scheduledDataPoint = _pPsorted[i - 1];

                        if (_pPsorted[i].Y2200K == 100000)
                        {
                            double first = scheduledDataPoint.Y2200K;
                            double second;
                            double xFirst = scheduledDataPoint.X;
                            double xSecond;
                            int zaehler = i + 1;
                            bool add = true;
                            // Search rightwards from i + 1 for the first entry with a real Y2200K
                            // value.
                            do
                            {
                                second = _pPsorted[zaehler].Y2200K;
                                xSecond = _pPsorted[zaehler].X;
                                zaehler++;
                                if (second != 100000) { add = false; }

                                // The search stops at the end of the list, so with no real value
                                // left the chosen "next" value is still the marker.
                                if (zaehler >= _pPsorted.Count) { add = false; }
                            } while (add == true);

                            // With no real value to the right, the line runs down to 0 at X =
                            // AreaWidth. For example, a previous value of 40 at X 600 gives X 900
                            // the value 40 + (0 - 40) / 600 * 300 = 20.
                            if (second == 100000)
                            {
                                second = 0;
                                xSecond = AreaWidth;
                            }

                            var value = CalculateValueWithoutPoint(xFirst, xSecond, first, second, _pPsorted[i].X);
                            _pPsorted[i].Y2200K = value;
                        }

                        // Same search and fill as above, for the Y2700K channel.
                        if (_pPsorted[i].Y2700K == 100000)
                        {
                            double first = scheduledDataPoint.Y2700K;
                            double second;
                            double xFirst = scheduledDataPoint.X;
                            double xSecond;
                            int zaehler = i + 1;
                            bool add = true;
                            do
                            {
                                second = _pPsorted[zaehler].Y2700K;
                                xSecond = _pPsorted[zaehler].X;
                                zaehler++;
                                if (second != 100000) { add = false; }

                                if (zaehler >= _pPsorted.Count) { add = false; }
                            } while (add == true);

                            if (second == 100000)
                            {
                                second = 0;
                                xSecond = AreaWidth;
                            }

                            var value = CalculateValueWithoutPoint(xFirst, xSecond, first, second, _pPsorted[i].X);
                            _pPsorted[i].Y2700K = value;
                        }

                        // Same search and fill, for the Y6000K channel.
                        if (_pPsorted[i].Y6000K == 100000)
                        {
                            double first = scheduledDataPoint.Y6000K;
                            double second;
                            double xFirst = scheduledDataPoint.X;
                            double xSecond;
                            int zaehler = i + 1;
                            bool add = true;
                            do
                            {
                                second = _pPsorted[zaehler].Y6000K;
                                xSecond = _pPsorted[zaehler].X;
                                zaehler++;
                                if (second != 100000) { add = false; }

                                if (zaehler >= _pPsorted.Count) { add = false; }
                            } while (add == true);

                            if (second == 100000)
                            {
                                second = 0;
                                xSecond = AreaWidth;
                            }

                            var value = CalculateValueWithoutPoint(xFirst, xSecond, first, second, _pPsorted[i].X);
                            _pPsorted[i].Y6000K = value;
                        }

                        // Same search and fill, for the YBlue channel.
                        if (_pPsorted[i].YBlue == 100000)
                        {
                            double first = scheduledDataPoint.YBlue;
                            double second;
                            double xFirst = scheduledDataPoint.X;
                            double xSecond;
                            int zaehler = i + 1;
                            bool add = true;
                            do
                            {
                                second = _pPsorted[zaehler].YBlue;
                                xSecond = _pPsorted[zaehler].X;
                                zaehler++;

                                if (second != 100000) add = false;

                                if (zaehler >= _pPsorted.Count) add = false;

                            } while (add == true);

                            if (second == 100000)
                            {
                                second = 0;
                                xSecond = AreaWidth;
                            }

                            var value = CalculateValueWithoutPoint(xFirst, xSecond, first, second, _pPsorted[i].X);
                            _pPsorted[i].YBlue = value;
                        }
                    }
                }
            }

            // Resampling runs only when at least one channel node exists. Otherwise _pPsorted2
            // keeps whatever an earlier call left in it, and it is null until the first call that
            // reaches this point.
            if (_pPsorted.Count != 0)
            {
                _pPsorted2 = new List<PointPosition>();
                // Grid positions are multiples of the preview's XStep starting at 0. With an XStep
                // of 20 and a width of 1200, xStepPosZaehler is 60 and the loop makes 61 entries
                // at X 0, 20, ..., 1200.
                double xStepColorPrev = UCData[5].XStep;
                double xStepPosZaehler = UCData[5].AreaWidth / xStepColorPrev;

                for (int i = 0; i < (xStepPosZaehler + 1); i++)
                {
                    var xPosition = xStepColorPrev * i;
                    // A grid position takes a merged entry's values only when the X matches
                    // exactly; every other grid position starts with all four channels marked.
                    // Merged entries lying between grid positions are not carried over.
                    if (_pPsorted.Any(x => x.X == xPosition))
                    {
                        var index = _pPsorted.IndexOf(
                            _pPsorted.FirstOrDefault(x => x.X == xPosition));

                        _pPsorted2.Add(new PointPosition
                        {
                            X = xPosition,
                            Y2200K = _pPsorted[index].Y2200K,
                            Y2700K = _pPsorted[index].Y2700K,
                            Y6000K = _pPsorted[index].Y6000K,
                            YBlue = _pPsorted[index].YBlue
                        });
                    }
                    else
                    {
                        _pPsorted2.Add(new PointPosition
                        {
                            X = xPosition,
                            Y2200K = 100000,
                            Y2700K = 100000,
                            Y6000K = 100000,
                            YBlue = 100000
                        });
                    }
                }

                // Second gap fill, over the grid and using grid entries only. Each marked channel
                // is interpolated between the previous grid entry and the next one with a real
                // value, with the same fallback to 0 at AreaWidth. The first and last grid entries
                // are skipped.
                for (int i = 0; i < (xStepPosZaehler + 1); i++)
                {
                    double xPosition = xStepColorPrev * i;
                    if (i != 0 & i != _pPsorted2.Count - 1)
                    {
                        // The previous grid entry was already filled when this loop passed it.
                        PointPosition scheduledDataPoint = _pPsorted2[i - 1];
                        if (_pPsorted2[i].Y2200K == 100000)
                        {
                            double first = scheduledDataPoint.Y2200K;
                            double second;
                            double xFirst = scheduledDataPoint.X;
                            double xSecond;
                            int zaehler = i + 1;
                            bool add = true;
                            do
                            {
                                second = _pPsorted2[zaehler].Y2200K;
                                xSecond = _pPsorted2[zaehler].X;
                                zaehler++;
                                if (second != 100000) { add = false; }

                                if (zaehler >= _pPsorted2.Count) { add = false; }
                            } while (add == true);

                            if (second == 100000)
                            {
                                second = 0;
                                xSecond = AreaWidth;
                            }

                            var value = CalculateValueWithoutPoint(xFirst, xSecond, first, second, _pPsorted2[i].X);
                            _pPsorted2[i].Y2200K = value;
                        }

                        if (_pPsorted2[i].Y2700K == 100000)
                        {
                            double first = scheduledDataPoint.Y2700K;
                            double second;
                            double xFirst = scheduledDataPoint.X;
                            double xSecond;
                            int zaehler = i + 1;
                            bool add = true;
                            do
                            {
                                second = _pPsorted2[zaehler].Y2700K;
                                xSecond = _pPsorted2[zaehler].X;
                                zaehler++;
                                if (second != 100000) { add = false; }

                                if (zaehler >= _pPsorted2.Count) { add = false; }
                            } while (add == true);

                            if (second == 100000)
                            {
                                second = 0;
                                xSecond = AreaWidth;
                            }

                            var value = CalculateValueWithoutPoint(xFirst, xSecond, first, second, _pPsorted2[i].X);
                            _pPsorted2[i].Y2700K = value;
                        }

                        if (_pPsorted2[i].Y6000K == 100000)
                        {
                            double first = scheduledDataPoint.Y6000K;
                            double second;
                            double xFirst = scheduledDataPoint.X;
                            double xSecond;
                            int zaehler = i + 1;
                            bool add = true;
                            do
                            {
                                second = _pPsorted2[zaehler].Y6000K;
                                xSecond = _pPsorted2[zaehler].X;
                                zaehler++;
                                if (second != 100000) { add = false; }

                                if (zaehler >= _pPsorted2.Count) { add = false; }
                            } while (add == true);

                            if (second == 100000)
                            {
                                second = 0;
                                xSecond = AreaWidth;
                            }

                            var value = CalculateValueWithoutPoint(xFirst, xSecond, first, second, _pPsorted2[i].X);
                            _pPsorted2[i].Y6000K = value;
                        }

                        if (_pPsorted2[i].YBlue == 100000)
                        {
                            double first = scheduledDataPoint.YBlue;
                            double second;
                            double xFirst = scheduledDataPoint.X;
                            double xSecond;
                            int zaehler = i + 1;
                            bool add = true;
                            do
                            {
                                second = _pPsorted2[zaehler].YBlue;
                                xSecond = _pPsorted2[zaehler].X;
                                zaehler++;
                                if (second != 100000) { add = false; }
                                if (zaehler >= _pPsorted2.Count) { add = false; }
                            } while (add == true);

                            if (second == 100000)
                            {
                                second = 0;
                                xSecond = AreaWidth;
                            }

                            var value = CalculateValueWithoutPoint(xFirst, xSecond, first, second, _pPsorted2[i].X);
                            _pPsorted2[i].YBlue = value;
                        }
                    }
                }
            }

            if (_pPsorted2 != null)
            {
                // Each grid entry gets a Preview value from its four channel values through
                // LightAlgorithms.ProcToKelvin.
                for (int i = 0; i < _pPsorted2.Count; i++)
                {
                    _pPsorted2[i].Preview = LightAlgorithms.ProcToKelvin((_pPsorted2[i].Y2200K), (_pPsorted2[i].Y2700K), (_pPsorted2[i].Y6000K), (_pPsorted2[i].YBlue));
                }

                // ToList gives a separate list holding the same PointPosition objects, so removals
                // from _pPsorted3 leave _pPsorted2 complete.
                _pPsorted3 = new List<PointPosition>();
                _pPsorted3 = _pPsorted2.ToList();

                // Thinning walks from the second-to-last entry down to the second, so the first
                // and last always stay, and removing at i never shifts the entries still to visit.
                // An entry is dropped when its rounded Preview lies within 200 of both neighbours.
                // For example, 3100 between 3000 and 3150 is dropped, since it lies in both
                // 2950..3350 and 2800..3200. After a removal, the next-higher neighbour is the
                // entry that followed the removed one. Lists of fewer than three entries are not
                // thinned.
                int x = _pPsorted2.Count - 2;

                for (int i = x; i > 0; i--)
                {
                    var upper = Convert.ToInt32(_pPsorted3[i + 1].Preview + 200);
                    var lower = Convert.ToInt32(_pPsorted3[i + 1].Preview - 200);

                    var Upper = Convert.ToInt32(_pPsorted3[i - 1].Preview + 200);
                    var Lower = Convert.ToInt32(_pPsorted3[i - 1].Preview - 200);

                    var current = Convert.ToInt32(_pPsorted3[i].Preview);

                    if (current >= lower)
                    {
                        if (current <= upper)
                        {
                            if (current >= Lower)
                            {
                                if (current <= Upper)
                                {
                                    _pPsorted3.RemoveAt(i);
                                }
                            }
                        }
                    }
                }

                // Each kept entry becomes a preview node. Its Preview value is scaled onto the
                // 440-high area by the Y axis maximum, and the four channel values are passed
                // along.
                foreach (PointPosition t in _pPsorted3)
                {
                    double yPosition = t.Preview * UCData[5].AreaHeight / UCData[5].YaxisMaxValue;
                    string nodetext = "Node" + (UCData[5].DiagramNodes.Count + 1);
                    UCData[5].AddStandardNode(t.X, yPosition,nodetext, false, false,
                        t.Y2200K, t.Y2700K, t.Y6000K, t.YBlue, 0, false, true);
                }

            }

            // Brightness is computed per merged entry, one per distinct channel X rather than per
            // grid point, through LightAlgorithms.ProcToLumens.
            for (int i = 0; i < _pPsorted.Count; i++)
            {
                if ((!LightSensorDependence && ExpertModusDiagrams) || IsLoadingDefault)
                {
                    _pPsorted[i].Brightness =
                   LightAlgorithms.ProcToLumens(_pPsorted[i].Y2200K, _pPsorted[i].Y2700K, _pPsorted[i].Y6000K, _pPsorted[i].YBlue);
                }
            }

            foreach (PointPosition t in _pPsorted)
            {
                if ((!LightSensorDependence && ExpertModusDiagrams) || IsLoadingDefault)
                {
                    // Scaled like the other diagrams: a brightness of half YaxisMaxValue lands at
                    // y = 70 on the 140-high diagram.
                    double yPosition = t.Brightness * UCData[0].AreaHeight / UCData[0].YaxisMaxValue;
                    string nodetext = "Node" + (UCData[0].DiagramNodes.Count + 1);
                    UCData[0].AddStandardNode(t.X, yPosition, nodetext, _boolEnableDisableBrightnessNodes);
                }
            }

            UCData[5].SortNodes();

            // Brightness is resorted only in expert mode without the sensor. When it is rebuilt
            // because of IsLoadingDefault alone, it is not sorted here.
            if (!LightSensorDependence && ExpertModusDiagrams)
            {
                UCData[0].SortNodes();
            }

            // The rebuilt brightness diagram changes the counts, so the limits are recomputed
            // before the busy state is cleared.
            MaxPointLimit();
            DayRoutineDonContentProgressRingVisibleAndActive = false;
            DayRoutineDonContentEnabled = true;
            IsLoading = false;
        }

        /// <summary>
        /// Publishes node counts for diagrams 0 to 4 and applies the 60-node limit. A count above
        /// 59 turns its counter red, while AllowNewPoints2 is driven by the brightness count alone.
        /// For example, at 60 brightness nodes the counter is red and new points are blocked, but
        /// the warning appears only at 61.
        /// </summary>
        private void MaxPointLimit()
        {
            BrightnesPointsNumber = UCData[0].DiagramNodes.Count();
            Diagram1PointsNumber = UCData[1].DiagramNodes.Count();
            Diagram2PointsNumber = UCData[2].DiagramNodes.Count();
            Diagram3PointsNumber = UCData[3].DiagramNodes.Count();
            Diagram4PointsNumber = UCData[4].DiagramNodes.Count();


            if (BrightnesPointsNumber > 60)
            {
                ToManyPointsInDiagramVisibility = Visibility.Visible;
            }
            else
            {
                ToManyPointsInDiagramVisibility = Visibility.Collapsed;
            }

            // Without the sensor, brightness nodes come one per channel X in expert mode, so the
            // channels are blocked once brightness reaches 60 while brightness itself stays open.
            // With the sensor, the channels are always open and only brightness is blocked.
            if (!LightSensorDependence)
            {
                UCData[0].AllowNewPoints2 = true;
                if (BrightnesPointsNumber > 59)
                {
                    UCData[1].AllowNewPoints2 = false;
                    UCData[2].AllowNewPoints2 = false;
                    UCData[3].AllowNewPoints2 = false;
                    UCData[4].AllowNewPoints2 = false;
                    BrightnesPointsNumberColor = Brushes.Red;

                }
                else
                {
                    UCData[1].AllowNewPoints2 = true;
                    UCData[2].AllowNewPoints2 = true;
                    UCData[3].AllowNewPoints2 = true;
                    UCData[4].AllowNewPoints2 = true;
                    BrightnesPointsNumberColor = Brushes.Black;
                }
            }
            else
            {
                UCData[1].AllowNewPoints2 = true;
                UCData[2].AllowNewPoints2 = true;
                UCData[3].AllowNewPoints2 = true;
                UCData[4].AllowNewPoints2 = true;
                if (BrightnesPointsNumber > 59)
                {
                    UCData[0].AllowNewPoints2 = false;
                    BrightnesPointsNumberColor = Brushes.Red;
                }
                else
                {
                    UCData[0].AllowNewPoints2 = true;
                    BrightnesPointsNumberColor = Brushes.Black;
                }
            }

            // A channel's own count only colours its counter; it never blocks new points in that
            // channel.
            if (Diagram1PointsNumber > 59)
            {
                Diagram1PointsNumberColor = Brushes.Red;
            }
            else
            {
                Diagram1PointsNumberColor = Brushes.Black;
            }
            if (Diagram2PointsNumber > 59)
            {
                Diagram2PointsNumberColor = Brushes.Red;
            }
            else
            {
                Diagram2PointsNumberColor = Brushes.Black;
            }
            if (Diagram3PointsNumber > 59)
            {
                Diagram3PointsNumberColor = Brushes.Red;
            }
            else
            {
                Diagram3PointsNumberColor = Brushes.Black;
            }
            if (Diagram4PointsNumber > 59)
            {
                Diagram4PointsNumberColor = Brushes.Red;
            }
            else
            {
                Diagram4PointsNumberColor = Brushes.Black;
            }



        }

        /// <summary>
        /// Linear interpolation: returns the y on the line through (minX, minY) and (maxX, maxY) at
        /// xPos. For example, (0, 20) and (100, 60) at 25 give 0.4 * 25 + 20 = 30. An xPos outside
        /// minX..maxX extrapolates along the same line.
        /// </summary>
        private static double CalculateValueWithoutPoint(double minX, double maxX, double minY, double maxY, double xPos)
        {
            double t1 = maxX - minX;
            double t2 = maxY - minY;
            double faktor = t2 / t1;
            double t3 = xPos - minX;
            return faktor * t3 + minY;
        }

        #endregion Methods
    }
}
