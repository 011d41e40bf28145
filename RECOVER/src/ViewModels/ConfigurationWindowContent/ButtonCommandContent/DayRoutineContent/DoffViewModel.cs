/*
 * Drives the brightness-over-time diagram and the four colour sliders of one day routine page. The
 * sliders produce a rounded Kelvin result through LightAlgorithms.ProcToKelvin, and choosing a
 * colour profile fills all four sliders at once. In lumen mode the sliders also set the sensor
 * value through ProcToLumens, and UpdateValue writes that value into diagram nodes 2 and 3.
 * Switching LightSensorDependence makes UpdateDiagram swap the Y axis between lux and lumen and
 * rebuild the nodes. The public InUpgradeLoop flag is the shared guard: while it is true these
 * chained updates are skipped, so the bulk loads set it first and clear it last.
 */
using DayRoutine;
using DayRoutine.DiagramDiagram;
using RECOVER.Infrastructure;
using RECOVER.Models;
using RECOVER.ViewModels.ConfigurationWindowContent.ButtonCommandContent.DayRoutineContent;
using RECOVER.Views.ConfigurationWindowContent.ButtonCommandContent;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Input;

namespace RECOVER.ViewModels.ConfigurationWindowContent.ButtonCommandContent.DayRoutineContent
{
    public class DoffViewModel : DayRoutineViewModelBase, IPageDayRoutineViewModel
    {
        /// <summary>
        /// Pixel size of the drawing area handed to DrViewModel; the import and update methods
        /// scale times and values by these sizes into node X and Y positions.
        /// </summary>
        private const int AreaHeight = 340;

        private const int AreaWidth = 1200;

        /// <summary>
        /// Guard against chained updates. It is a plain flag, not a counter, so any method that
        /// ends by clearing it also clears a guard its caller had set.
        /// </summary>
        public bool InUpgradeLoop;

        /// <summary>
        /// Startup brightness points taken from GlobalList.StaticBrightnessList. The list is
        /// assigned once in the constructor and read by TransforPointsIntoNodes.
        /// </summary>
        private List<GlobalList.NodesPositions> BrightnessStartupList { get; }

        /// <summary>
        /// Window and view model of the colour check last opened by ChkColor. Each call replaces
        /// both fields; windows opened earlier stay open.
        /// </summary>
        private CheckColorWindow _conWindow;

        private CheckColorViewModel _cwvm;
        private double _doffeonresultvalue;
        private double _doffeonsensordependencesensor;
        private int _doffeonsensordependencesensormaxvalue;
        private int _doffeonsensordependencesensorstep;
        private bool _expertmoduspotenciometers;
        private double _firstslidervalue;
        private double _fourkslidervalue;
        private GlobalList.ColorItem _lightcolorlistselectedvaluedoffeon;
        private bool _lightSensorDependanceValueEnabled;
        private bool _lightsensordependence;
        private string _luxrrlumens;
        /// <summary>
        /// Snapshot of node pixel positions that UpdateDiagram rebuilds on each run and uses to
        /// re-add the nodes.
        /// </summary>
        private List<NodesXYPositions> _oldActualList;
        private double _secondslidervalue;
        private double _thirdslidervalue;

        public DoffViewModel()
        {
            CheckColor = new RelayCommand(param => ChkColor());

            // YLabelText receives LuxOrLumens while that is still null; UpdateDiagram later sets
            // both the label text and LuxOrLumens itself.
            UCData = new DrViewModel
            {
                AllowNewPoints = false,
                XLabelText = "Time",
                YLabelText = LuxOrLumens,
                AreaWidth = AreaWidth,
                AreaHeight = AreaHeight
            };
            UCData.Init(TypeOfYData.Lux);
            UCData.ColorTopOffset = 1;
            UCData.ColorTopMidOffset = 0.66;
            UCData.ColorBotMidOffset = 0.33;
            UCData.ColorBotOffset = 0;
            UCData.ColorTopTop = GlobalVars.KelvinDiagramBackgroundTop;
            UCData.ColorTop = GlobalVars.KelvinDiagramBackgroundTop;
            UCData.ColorTopMid = GlobalVars.KelvinDiagramBackgroundTop;
            UCData.ColorBotMid = GlobalVars.KelvinDiagramBackgroundBottom;
            UCData.ColorBottom = GlobalVars.KelvinDiagramBackgroundBottom;
            UCData.WallpaperOpacity = 0.2;
            UCData.SortNodes();
            UCData.EnableDisableAllPoints(false);
            UCData.EnableDisableAllConnectors(false);

            // The guard keeps the profile list and the startup points from starting slider and
            // diagram chains. TransforPointsIntoNodes sets and clears the flag itself too, so the
            // following reset only confirms the cleared state.
            InUpgradeLoop = true;
            LightColorListDoffEon = GlobalList.StaticLightColorProfiles;
            BrightnessStartupList = GlobalList.StaticBrightnessList;
            TransforPointsIntoNodes();
            InUpgradeLoop = false;

            // This is the first assignment made with the guard down, so it is the one that
            // actually runs UpdateDiagram: lux axis, slider maximum, step 10 and labels. The same
            // assignment inside TransforPointsIntoNodes was suppressed.
            LightSensorDependence = true;

            // Re-selecting the first profile with the guard down pushes its four percentages into
            // the sliders. The guarded selection inside TransforPointsIntoNodes only stored the
            // item.
            LightColorListSelectedValueDoffEon = LightColorListDoffEon[0];
        }

        public ICommand CheckColor { get; set; }

        public double DoffEonResultValue
        {
            get => _doffeonresultvalue;
            set
            {
                _doffeonresultvalue = value;
                NotifyPropertyChanged(nameof(DoffEonResultValue));
            }
        }

        /// <summary>
        /// Every write passes through to UpdateValue, which moves nodes 2 and 3 unless the guard is
        /// set.
        /// </summary>
        public double DoffEonSensorDependenceSensor
        {
            get => _doffeonsensordependencesensor;
            set
            {
                _doffeonsensordependencesensor = value;
                NotifyPropertyChanged(nameof(DoffEonSensorDependenceSensor));
                UpdateValue();
            }
        }

        /// <summary>
        /// Set from the rounded Y axis maximum in UpdateDiagram. It is the divisor in UpdateValue,
        /// where the division is in double, so a zero gives Infinity or NaN positions rather than
        /// an exception.
        /// </summary>
        public int DoffEonSensorDependenceSensorMaxValue
        {
            get => _doffeonsensordependencesensormaxvalue;
            set
            {
                _doffeonsensordependencesensormaxvalue = value;
                NotifyPropertyChanged(nameof(DoffEonSensorDependenceSensorMaxValue));
            }
        }

        public int DoffEonSensorDependenceSensorStep
        {
            get => _doffeonsensordependencesensorstep;
            set
            {
                _doffeonsensordependencesensorstep = value;
                NotifyPropertyChanged(nameof(DoffEonSensorDependenceSensorStep));
            }
        }

        public bool ExpertModusPotenciometers
        {
            get => _expertmoduspotenciometers;
            set
            {
                _expertmoduspotenciometers = value;
                NotifyPropertyChanged(nameof(ExpertModusPotenciometers));
            }
        }

        /// <summary>
        /// All four slider setters share one pattern. Each first recomputes the rounded Kelvin
        /// result from all four values. Outside the guard, each then drops the profile selection so
        /// the list shows no profile for a hand-made mix, and in lumen mode it recomputes the
        /// sensor value, which moves nodes 2 and 3.
        /// </summary>
        public double FirstSliderValue
        {
            get => _firstslidervalue;
            set
            {
                _firstslidervalue = value;
                NotifyPropertyChanged(nameof(FirstSliderValue));

                // Math.Round rounds halves to even: 3249.5 becomes 3250, and 3250.5 also becomes
                // 3250.
                DoffEonResultValue = Math.Round(LightAlgorithms.ProcToKelvin(FirstSliderValue,
                                                                             SecondSliderValue,
                                                                             ThirdSliderValue,
                                                                             FourKSliderValue));

                if (!InUpgradeLoop)
                {
                    // Setting null does not loop back into the sliders, because the selection
                    // setter only acts on a non-null value.
                    LightColorListSelectedValueDoffEon = null;

                    // In lux mode the sensor value is left as it was; only lumen mode derives it
                    // from the sliders.
                    if (!LightSensorDependence)
                    {
                        DoffEonSensorDependenceSensor =
                            Math.Round(
                                       LightAlgorithms.ProcToLumens(FirstSliderValue,
                                                                    SecondSliderValue,
                                                                    ThirdSliderValue,
                                                                    FourKSliderValue));
                    }
                }
            }
        }

        public double FourKSliderValue
        {
            get => _fourkslidervalue;
            set
            {
                _fourkslidervalue = value;
                NotifyPropertyChanged(nameof(FourKSliderValue));

                // Same sequence as FirstSliderValue, with the blue share as the changed input.
                DoffEonResultValue = Math.Round(LightAlgorithms.ProcToKelvin(FirstSliderValue,
                                                                             SecondSliderValue,
                                                                             ThirdSliderValue,
                                                                             FourKSliderValue));

                if (!InUpgradeLoop)
                {
                    LightColorListSelectedValueDoffEon = null;

                    if (!LightSensorDependence)
                    {
                        DoffEonSensorDependenceSensor =
                            Math.Round(
                                       LightAlgorithms.ProcToLumens(FirstSliderValue,
                                                                    SecondSliderValue,
                                                                    ThirdSliderValue,
                                                                    FourKSliderValue));
                    }
                }
            }
        }

        /// <summary>
        ///     Item for listbox for Doff and Eon
        /// </summary>
        public IList<GlobalList.ColorItem> LightColorListDoffEon { get; set; }

        /// <summary>
        /// Choosing a profile copies its 2200 K, 2700 K, 6500 K and blue percentages into the four
        /// sliders; null, or any value set under the guard, is only stored.
        /// </summary>
        public GlobalList.ColorItem LightColorListSelectedValueDoffEon
        {
            get => _lightcolorlistselectedvaluedoffeon;
            set
            {
                _lightcolorlistselectedvaluedoffeon = value;
                NotifyPropertyChanged(nameof(LightColorListSelectedValueDoffEon));

                if (!InUpgradeLoop)
                {
                    if (LightColorListSelectedValueDoffEon != null)
                    {
                        // The guard must be up while the four sliders are set. Without it, the
                        // first slider setter would null this selection and the next line would
                        // read a property from null.
                        InUpgradeLoop = true;

                        FirstSliderValue =
                            LightColorListSelectedValueDoffEon.LightColor2200Kproc;
                        SecondSliderValue =
                            LightColorListSelectedValueDoffEon.LightColor2700Kproc;
                        ThirdSliderValue =
                            LightColorListSelectedValueDoffEon.LightColor6500Kproc;
                        FourKSliderValue =
                            LightColorListSelectedValueDoffEon.LightColorBlueproc;
                        InUpgradeLoop = false;

                        // Lumens are computed once, after all four sliders hold the profile's
                        // values, rather than once per slider.
                        if (!LightSensorDependence)
                        {
                            DoffEonSensorDependenceSensor =
                                Math.Round(
                                           LightAlgorithms.ProcToLumens(FirstSliderValue,
                                                                        SecondSliderValue,
                                                                        ThirdSliderValue,
                                                                        FourKSliderValue));
                        }
                    }
                }
            }
        }

        public bool LightSensorDependanceValueEnabled
        {
            get => _lightSensorDependanceValueEnabled;
            set
            {
                _lightSensorDependanceValueEnabled = value;
                NotifyPropertyChanged(nameof(LightSensorDependanceValueEnabled));
            }
        }

        public bool LightSensorDependence
        {
            get => _lightsensordependence;
            set
            {
                _lightsensordependence = value;
                NotifyPropertyChanged(nameof(LightSensorDependence));
                // Called on every assignment, even when the value is unchanged; UpdateDiagram
                // itself returns at once under the guard.
                UpdateDiagram();
            }
        }

        public string LuxOrLumens
        {
            get => _luxrrlumens;
            set
            {
                _luxrrlumens = value;
                NotifyPropertyChanged(nameof(LuxOrLumens));
            }
        }

        /// <summary>
        /// Filled only by ExportPoints, which replaces the list on each call; it is null before the
        /// first call.
        /// </summary>
        public List<GlobalList.NodesPositions> Positionlist { get; set; }

        public double SecondSliderValue
        {
            get => _secondslidervalue;
            set
            {
                _secondslidervalue = value;
                NotifyPropertyChanged(nameof(SecondSliderValue));

                DoffEonResultValue = Math.Round(LightAlgorithms.ProcToKelvin(FirstSliderValue,
                                                                             SecondSliderValue,
                                                                             ThirdSliderValue,
                                                                             FourKSliderValue));

                if (!InUpgradeLoop)
                {
                    LightColorListSelectedValueDoffEon = null;

                    if (!LightSensorDependence)
                    {
                        DoffEonSensorDependenceSensor =
                            Math.Round(
                                       LightAlgorithms.ProcToLumens(FirstSliderValue,
                                                                    SecondSliderValue,
                                                                    ThirdSliderValue,
                                                                    FourKSliderValue));
                    }
                }
            }
        }

        public double ThirdSliderValue
        {
            get => _thirdslidervalue;
            set
            {
                _thirdslidervalue = value;
                NotifyPropertyChanged(nameof(ThirdSliderValue));

                DoffEonResultValue = Math.Round(LightAlgorithms.ProcToKelvin(FirstSliderValue,
                                                                             SecondSliderValue,
                                                                             ThirdSliderValue,
                                                                             FourKSliderValue));

                if (!InUpgradeLoop)
                {
                    LightColorListSelectedValueDoffEon = null;

                    if (!LightSensorDependence)
                    {
                        DoffEonSensorDependenceSensor =
                            Math.Round(
                                       LightAlgorithms.ProcToLumens(FirstSliderValue,
                                                                    SecondSliderValue,
                                                                    ThirdSliderValue,
                                                                    FourKSliderValue));
                    }
                }
            }
        }

        /// <summary>
        /// Diagram model. UpdateValue writes nodes 2 and 3 and the other methods read node 2, so
        /// those paths need at least four nodes in sorted order.
        /// </summary>
        public DrViewModel UCData { get; set; }

        /// <summary>
        /// Rebuilds Positionlist from the nodes in diagram order. Xmeaning is split at ':' into
        /// hour and minutes, and Ymeaning gives the value. For example, "07:30" with Ymeaning "250"
        /// becomes Hour 7, Minutes 30 and Value 250.
        /// </summary>
        public void ExportPoints()
        {
            Positionlist = new List<GlobalList.NodesPositions>();

            for (var i = 0; i < UCData.DiagramNodes.Count; i++)
            {
                // The hour is parsed with the invariant culture, while minutes and value use the
                // current culture, which matches how UpdateValue writes Ymeaning.
                var time = UCData.DiagramNodes[i].Xmeaning.Split(':');

                Positionlist.Add(new GlobalList.NodesPositions
                {
                    // 24:00 is held as "1.00:00:00": hour 100, as DonViewModel.GetTimeFromNode reads it.
                    Hour = time[0] == "1.00" ? 100 : Convert.ToDouble(time[0], CultureInfo.InvariantCulture),
                    Minutes = Convert.ToDouble(time[1]),
                    Value = Convert.ToDouble(UCData.DiagramNodes[i].Ymeaning)
                });
            }
        }

        /// <summary>
        ///     Imports points from profile, converts them into something printable within a
        ///     <see cref="DrView" /> and adds slider values
        /// </summary>
        /// <param name="importList">
        ///     0:00 - 23:59; 23 * 60 + 59 min in a day -> temporal values
        ///     list of data to import, containing amount of hours, minutes and concrete value
        /// </param>
        /// <param name="firstSlider">2200 kelvin part at the moment of lamp-save</param>
        /// <param name="secondSlider">2700 kelvin part at the moment of lamp-save</param>
        /// <param name="thirdSlider">6000 kelvin part at the moment of lamp-save</param>
        /// <param name="fourthSlider">blue part at the moment of lamp-save</param>
        public void ImportPoints(List<GlobalList.NodesPositions> importList, int firstSlider,
                                 int secondSlider, int thirdSlider, int fourthSlider)
        {
            // Raising the guard first means the slider setters only recompute the Kelvin result
            // and leave the profile selection and sensor value alone. It also means the sensor
            // assignment at the end skips UpdateValue, so the imported node heights stay as
            // imported.
            InUpgradeLoop = true;

            FirstSliderValue = firstSlider;
            SecondSliderValue = secondSlider;
            ThirdSliderValue = thirdSlider;
            FourKSliderValue = fourthSlider;

            if (UCData.DiagramNodes.Count != 0)
                UCData.RemoveAll();

            for (var i = 0; i < importList.Count; i++)
            {
                /* calculate x-value for points */
                var timePosition = importList[i].Hour * 60 +
                                   importList[i].Minutes;
                // Minutes since midnight are scaled onto the width. With an XaxisMaxValue of 1440,
                // 12:30 is 750 minutes and lands at 750 * 1200 / 1440 = 625 pixels.
                var xValue = timePosition * AreaWidth / UCData.XaxisMaxValue;

                /* calculate y-value for points */
                var yValue = UCData.ConvertYValue(importList[i].Value);

                /* string-name for point */
                var nodeName = "Node" + (UCData.DiagramNodes.Count + 1);

                // Names follow the running count (Node1, Node2 and so on) in import order, before
                // sorting.
                UCData.AddStandardNode(xValue, yValue, nodeName);
            }

            // Sorting happens after all nodes are in, so the index 2 read below refers to the
            // sorted order, not the import order.
            UCData.SortNodes();
            UCData.EnableDisableAllPoints(false);
            UCData.EnableDisableAllConnectors(false);

            // The caller has set LightSensorDependence, and the axis with it, before the import.
            // Needs at least three imported nodes; node 2 is the start of the constant section
            // that UpdateValue also edits.
            DoffEonSensorDependenceSensor =
                Convert.ToDouble(UCData.DiagramNodes[2].Ymeaning);

            InUpgradeLoop = false;
        }

        /// <summary>
        ///     needed by DayStart to add start-values for brightness in DoffEon
        /// </summary>
        public void TransforPointsIntoNodes()
        {
            InUpgradeLoop = true;

            // Selected under the guard, so only the item is stored; the sliders are not filled
            // here.
            LightColorListSelectedValueDoffEon = LightColorListDoffEon[0];
            if (UCData.DiagramNodes.Count != 0)
                UCData.RemoveAll();
            for (var i = 0; i < BrightnessStartupList.Count; i++)
            {
                /* calculate x-value for points */
                var timePosition = BrightnessStartupList[i].Hour * 60 +
                                   BrightnessStartupList[i].Minutes;
                var xValue = timePosition * AreaWidth / UCData.XaxisMaxValue;

                /* calculate y-value for points */
                var yValue = BrightnessStartupList[i].Value * AreaHeight /
                             UCData.YaxisMaxValue;

                /* string-name for point */
                var nodeName = "Node" + (UCData.DiagramNodes.Count + 1);

                // Heights are computed directly as Value * AreaHeight / YaxisMaxValue; for
                // example, a value of 500 with a maximum of 1000 gives 340 * 500 / 1000 = 170.
                UCData.AddStandardNode(xValue, yValue, nodeName, false);
            }

            UCData.SortNodes();
            UCData.EnableDisableAllPoints(false);
            UCData.EnableDisableAllConnectors(false);

            // Under the guard this only stores true and notifies; the axis is not switched here.
            LightSensorDependence = true;
            // Read from sorted node 2 without moving any node, because UpdateValue is skipped
            // while the guard is up.
            DoffEonSensorDependenceSensor =
                Convert.ToDouble(UCData.DiagramNodes[2].Ymeaning);

            InUpgradeLoop = false;
        }

        /// <summary>
        /// Opens a non-modal colour check window that shows the current four slider values as a
        /// DiagramNode. Show returns at once, and each call opens another window.
        /// </summary>
        private void ChkColor()
        {
            _cwvm = new CheckColorViewModel();
            var pointVal = new DiagramNode
            {
                Color0 = FirstSliderValue,
                Color1 = SecondSliderValue,
                Color2 = ThirdSliderValue,
                Color3 = FourKSliderValue
            };
            _cwvm.SelectedPointValue = pointVal;

            _conWindow = new CheckColorWindow { DataContext = _cwvm };
            _conWindow.Show();
        }

        /// <summary>
        /// Switches the Y axis between lux and lumen and redraws. It saves the node pixel
        /// positions, removes the nodes, changes the axis and re-adds the nodes at the same X and
        /// Y, so each node keeps its height on screen while the axis unit and maximum change under
        /// it.
        /// </summary>
        private void UpdateDiagram()
        {
            if (!InUpgradeLoop)
            {
                InUpgradeLoop = true;
                _oldActualList = new List<NodesXYPositions>();

                for (var i = 0; i < UCData.DiagramNodes.Count; i++)
                {
                    _oldActualList.Add(new NodesXYPositions
                    {
                        Xposition = UCData.DiagramNodes[i].X,
                        Yposition = UCData.DiagramNodes[i].Y
                    });
                }

                UCData.RemoveAll();

                if (LightSensorDependence)
                {
                    UCData.ChangeYAxisData(TypeOfYData.Lux);
                    // The axis maximum is converted to int for the slider; Convert.ToInt32 rounds
                    // halves to even.
                    DoffEonSensorDependenceSensorMaxValue =
                        Convert.ToInt32(UCData.YaxisMaxValue);
                    DoffEonSensorDependenceSensorStep = 10;
                    // True only in lux mode, where the sensor value is set directly; in lumen mode
                    // the sliders compute it.
                    LightSensorDependanceValueEnabled = true;
                    LuxOrLumens = "Lux";
                    UCData.YLabelText = "Brightness (Lux)";
                }
                else
                {
                    UCData.ChangeYAxisData(TypeOfYData.Lumen);
                    DoffEonSensorDependenceSensorMaxValue =
                        Convert.ToInt32(UCData.YaxisMaxValue);
                    DoffEonSensorDependenceSensorStep = 100;
                    LightSensorDependanceValueEnabled = false;
                    LuxOrLumens = "Lumen";
                    UCData.YLabelText = "Brightness (Lum)";
                    UCData.RemoveAll();
                }

                foreach (var item in _oldActualList)
                {
                    var nodeName = $"Node{UCData.DiagramNodes.Count + 1}";
                    UCData.AddStandardNode(item.Xposition, item.Yposition, nodeName, false);
                }

                UCData.SortNodes();
                UCData.AllowNewPoints = false;

                // The guard is dropped before the sensor assignment so that UpdateValue runs and
                // levels nodes 2 and 3 at node 2's value. In lumen mode a second assignment then
                // replaces that value with the lumens from the sliders and moves the nodes again.
                InUpgradeLoop = false;

                DoffEonSensorDependenceSensor =
                    Convert.ToDouble(UCData.DiagramNodes[2].Ymeaning);

                if (!LightSensorDependence)
                {
                    DoffEonSensorDependenceSensor =
                        Math.Round(
                                   LightAlgorithms.ProcToLumens(FirstSliderValue,
                                                                SecondSliderValue,
                                                                ThirdSliderValue,
                                                                FourKSliderValue));
                }
            }
        }

        /// <summary>
        /// Maps the sensor value onto a pixel height and writes it to nodes 2 and 3, making them
        /// one flat level; with sensor 500 and maximum 1000, Y = 340 * 500 / 1000 = 170. Ymeaning
        /// gets the value as text in the current culture. The guard stays up during the writes, so
        /// nothing that checks InUpgradeLoop reacts to them.
        /// </summary>
        private void UpdateValue()
        {
            if (!InUpgradeLoop)
            {
                InUpgradeLoop = true;

                var firstPointValue = AreaHeight * DoffEonSensorDependenceSensor /
                                      DoffEonSensorDependenceSensorMaxValue;
                for (var j = 2; j < 4; j++)
                {
                    UCData.DiagramNodes[j].Y = firstPointValue;
                    UCData.DiagramNodes[j].Ymeaning =
                        DoffEonSensorDependenceSensor.ToString();
                }

                InUpgradeLoop = false;
            }
        }
    }
}
