/*
 * Loads and saves a configuration as an XML file, moving data between the file and the button,
 * illumination, general settings, seasons and tunable white view models. SavetoXmlFile builds the
 * whole document first. It adds one entry per configured button with a running ID per kind, takes
 * the curve rows from the GetArraySequence generators, and only then replaces the file.
 * ReadFromXmlFile reads the version and the shared sections, then, for IDs 1 to 12, fills one
 * variable box per kind. It hands each box to a DedicatedButton method, which writes the box into
 * buttons[ButtonNumber - 1] and rebuilds the diagram nodes. The same row layouts must be kept on
 * both sides.
 */
using DayRoutine;
using DayRoutine.DiagramDiagram;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using RECOVER.Infrastructure;
using RECOVER.ViewModels.ConfigurationWindowContent;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Text.RegularExpressions;
using System.Windows;
using System.Xml.Linq;

namespace RECOVER.Models
{
    public class Xmlimpexp
    {
        #region Diagram_variables
        /// <summary>
        /// Scratch strings the GetArraySequence generators fill with one joined row each before
        /// yielding it. The numbered fields follow the curve index of the dynamic layout, while the
        /// Evvarix and static generators reuse _time0 and _value0.
        /// </summary>
        private string _time0;
        private string _time1;
        private string _time2;
        private string _time3;
        private string _time4;
        private string _value0;
        private string _value1;
        private string _value2;
        private string _value3;
        private string _value4;
        /// <summary>
        /// The four slider values of a static routine, from the last
        /// DedicatedButtonDayRoutineFunction call. They feed the slider properties and the colour
        /// preset match at the end of that method.
        /// </summary>
        private double _firstslider;
        private double _fourtslider;
        private double _secondslider;
        private double _thirdslider;
        #endregion

        #region Variables_helpers

        /// <summary>
        /// Directory of the entry executable and the icon folder under it. Each DedicatedButton
        /// method recomputes both before building icon paths, so they always hold the values of the
        /// last button applied.
        /// </summary>
        public string ProgramSourcePath;
        public string ResourcesDirectorPath;

        #endregion

        #region Int_helper_methods

        /// <summary>
        /// Used to split the alternating times/values entries of a curve list.
        /// </summary>
        public static bool IsEven(int value)
        {
            // Also correct for negative values, since the remainder of an even number is zero
            // either way.
            return value % 2 == 0;
        }

        public static bool IsOdd(int value)
        {
            // Compares with != 0 rather than == 1, so negative odd numbers, whose remainder is -1,
            // also count as odd.
            return value % 2 != 0;
        }

        #endregion

        #region Set_configuration_methods

        /// <summary>
        /// Applies one DALI command box to its button. It sets name, icon and kind, then maps the
        /// box's address, subaddress and commands onto items of the button's own lists, and finally
        /// unpacks Data0 and Data1 into sixteen combining flags. ButtonNumber must be 1 to 12, and
        /// the buttons array must have an entry at ButtonNumber - 1.
        /// </summary>
        public void DedicatedButtonDaliCommandFunction(DalIcommandVariableBox dcvb, ButtonCommandViewModel[] buttons)
        {
            // Button numbers are 1-based, so button 1 is buttons[0].
            var i = dcvb.ButtonNumber - 1;

            // Icons are rebuilt from the bare name stored in the file, as
            // Resources\commandsico\name.png beside the entry executable.
            ProgramSourcePath = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
            // Ends with a separator, so the icon name can be appended directly.
            ResourcesDirectorPath = ProgramSourcePath + "\\Resources\\commandsico\\";
            buttons[i].IconPath = ResourcesDirectorPath + dcvb.DayRoutineIcon + ".png";
            buttons[i].ConfigurationNameInput = dcvb.DayRoutineValuebuttonname;
            buttons[i].ButtonName = dcvb.DayRoutineValuebuttonname;
            buttons[i].IconPath = ResourcesDirectorPath + dcvb.DayRoutineIcon + ".png";
            buttons[i].ConfigurationNameInput = dcvb.DayRoutineValuebuttonname;
            buttons[i].SelectedCommand = AvailableCommands.DaliCommand;
            buttons[i].BorderButtonColor = GlobalVars.ActiveButtonColorBrush;
            // The button number must map to an AvailableButtons member named "Button" plus the
            // number, compared case-insensitively. An unknown number throws.
            buttons[i].ButtonAtribution = (AvailableButtons)Enum.Parse(typeof(AvailableButtons), "Button" + dcvb.ButtonNumber, true);
            // The view model's own lists are searched again by name, so the selection refers to an
            // item in the collections the control displays.
            buttons[i].DALIcommand.SelectedDalIaddressess =
                buttons[i].DALIcommand.DalIaddressess.FirstOrDefault(x => x.DalIaddressName.Contains(dcvb.SelectedDalIaddressess.DalIaddressName));
            // Subaddress and commands use the same Contains match. A name that is not found leaves
            // the selection null instead of throwing.
            buttons[i].DALIcommand.SelectedDalIsubaddress =
                buttons[i].DALIcommand.DalIsubaddress.FirstOrDefault(x => x.DalUsubaddressName.Contains(dcvb.SelectedDalIsubaddress.DalUsubaddressName));
            // SelectCommandX1 and SelectCommandX2 must be non-null here. Only the Y commands are
            // checked before use.
            buttons[i].DALIcommand.SelectCommandX1 =
                buttons[i].DALIcommand.SourceX1.FirstOrDefault(x => x.DalIcommandName.Contains(dcvb.SelectCommandX1.DalIcommandName));
            buttons[i].DALIcommand.CommandX1Text = dcvb.CommandX1Text;
            buttons[i].DALIcommand.SelectCommandX2 =
                buttons[i].DALIcommand.SourceX2.FirstOrDefault(x => x.DalIcommandName.Contains(dcvb.SelectCommandX2.DalIcommandName));
            buttons[i].DALIcommand.CommandX2Text = dcvb.CommandX2Text;
            // A null Y command in the box leaves the button's current Y selection unchanged.
            if (dcvb.SelectCommandY1 != null) buttons[i].DALIcommand.SelectCommandY1 = buttons[i].DALIcommand.SourceY1.FirstOrDefault(x => x.DalIcommandName.Contains(dcvb.SelectCommandY1.DalIcommandName));
            if (dcvb.SelectCommandY2 != null) buttons[i].DALIcommand.SelectCommandY2 = buttons[i].DALIcommand.SourceY2.FirstOrDefault(x => x.DalIcommandName.Contains(dcvb.SelectCommandY2.DalIcommandName));
            // Points the button at its DALIcommand view model. SavetoXmlFile later decides what to
            // write for each button by SelectUserControl.AvailableCommand.
            buttons[i].SelectUserControl = buttons[i].DALIcommand;

            // The cast keeps only the low byte of Data0 and Data1, and each BitArray holds that
            // byte's eight bits.
            var outByte0 = new BitArray(new[] { (byte)dcvb.Data0 });
            var outByte1 = new BitArray(new[] { (byte)dcvb.Data1 });

            var masterConditions = new bool[16];

            // Net effect of the two loops plus the two reversals: element k holds bit k of Data0
            // and element 8+k holds bit k of Data1, least significant bit first. BitArray built
            // from a byte is already least-significant-first, so the reversals undo the index flip
            // made here. For example, Data0 = 5 and Data1 = 2 give true at indices 0, 2 and 9.
            // Saving packs the array with BitArray.CopyTo into the same layout, so one load/save
            // cycle writes back the same two numbers.
            for (var j = 0; j < masterConditions.Length / 2; j++) masterConditions[7 - j] = outByte0[j];
            for (var j = 0; j < masterConditions.Length / 2; j++) masterConditions[15 - j] = outByte1[j];

            Array.Reverse(masterConditions, 0, 8);
            Array.Reverse(masterConditions, 8, 8);

            // SavetoXmlFile packs these sixteen flags back into the MasterConditions bytes.
            buttons[i].DALIcommand.CombiningCommandsButton = masterConditions;
        }

        /// <summary>
        /// Applies one EvvarixHCL box to its button. It rebuilds both diagrams, brightness and
        /// colour, from the times and values pair in each list, clearing the old nodes first. Each
        /// list must hold at least one even-indexed and one odd-indexed entry.
        /// </summary>
        public void DedicatedButtonEvvarixHclFunction(EvvarixHclVariableBox ltvb, ButtonCommandViewModel[] buttons)
        {
            ProgramSourcePath = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
            ResourcesDirectorPath = ProgramSourcePath + "\\Resources\\commandsico\\";
            var i = ltvb.ButtonNumber - 1;

            buttons[i].SelectedCommand = AvailableCommands.EvvarixHcl;
            buttons[i].BorderButtonColor = GlobalVars.ActiveButtonColorBrush;
            buttons[i].ButtonAtribution = (AvailableButtons)Enum.Parse(typeof(AvailableButtons), "Button" + ltvb.ButtonNumber, true);
            buttons[i].SelectUserControl = buttons[i].EvvarixHcl;

            buttons[i].ButtonName = ltvb.EvvarixHclValuebuttonname;
            buttons[i].IconPath = ResourcesDirectorPath + ltvb.EvvarixHclIcon + ".png";
            buttons[i].ConfigurationNameInput = ltvb.EvvarixHclValuebuttonname;

            // One-slot buffers that keep the last times entry and the last values entry found in
            // the brightness list.
            var tempStrs0 = new string[1];
            var tempStrs1 = new string[1];
            // Only the last even-indexed entry and the last odd-indexed entry survive. The file is
            // expected to hold one pair: times first, values second. That is exactly what the save
            // writes as Time0 and Value1. If there are no entries of either kind, the buffer stays
            // null and the Split below throws.
            for (var j = 0; j < ltvb.DataPointsBrithness.Count; j++)
            {
                if (IsEven(j)) tempStrs0[0] = ltvb.DataPointsBrithness[j];
                if (IsOdd(j)) tempStrs1[0] = ltvb.DataPointsBrithness[j];
            }

            // Splits on ';' alone. The space that follows each separator stays, and the number
            // conversion below accepts leading white space.
            var pointsDatabtBrithness0 = tempStrs0[0].Split(';');
            var pointsDatabtBrithness1 = tempStrs1[0].Split(';');

            var tempStrs2 = new string[1];
            var tempStrs3 = new string[1];
            for (var j = 0; j < ltvb.DataPointsColor.Count; j++)
            {
                if (IsEven(j)) tempStrs2[0] = ltvb.DataPointsColor[j];
                if (IsOdd(j)) tempStrs3[0] = ltvb.DataPointsColor[j];
            }

            var pointsDatabtColor0 = tempStrs2[0].Split(';');
            var pointsDatabtColor1 = tempStrs3[0].Split(';');

            // Existing nodes and connectors are cleared first so the loaded curve replaces the old
            // one. SortNodes afterwards means the file order of points does not matter.
            buttons[i].EvvarixHcl.EvvarixBrithness.LoadNodes.Clear();
            buttons[i].EvvarixHcl.EvvarixBrithness.DiagramNodes.Clear();
            buttons[i].EvvarixHcl.EvvarixBrithness.DiagramConnectors.Clear();
            buttons[i].EvvarixHcl.EvvarixColor16K.LoadNodes.Clear();
            buttons[i].EvvarixHcl.EvvarixColor16K.DiagramNodes.Clear();
            buttons[i].EvvarixHcl.EvvarixColor16K.DiagramConnectors.Clear();

            // Each times item is split at ':', so temp[0] is the hour part and temp[1] the minute
            // part. The times and values lists are walked by the same index.
            for (var j = 0; j < pointsDatabtBrithness0.Length; j++)
            {
                var temp = pointsDatabtBrithness0[j].Split(':');
                if (temp[0].Contains(".")) temp[0] = "100";
                var tempX0 = Convert.ToDouble(temp[0]);
                var tempX1 = Convert.ToDouble(temp[1]);
                // If the values list is shorter than the times list, this throws
                // IndexOutOfRangeException, and the load ends in the read error dialog.
                var tempY0 = Convert.ToDouble(pointsDatabtBrithness1[j]);

                // Each node copies the diagram's current X and Y step settings. Its position comes
                // from the diagram's ConvertXValue on hour and minute and ConvertYValue on the
                // value.
                var nodeNew = new DiagramNode
                {
                    XStepNode = buttons[i].EvvarixHcl.EvvarixBrithness.XStep,
                    XStepValueNode = buttons[i].EvvarixHcl.EvvarixBrithness.XStepValue,
                    YStepNode = buttons[i].EvvarixHcl.EvvarixBrithness.YStep,
                    YStepValueNode = buttons[i].EvvarixHcl.EvvarixBrithness.YStepValue,
                    Name = "Node" + 1,
                    X = buttons[i].EvvarixHcl.EvvarixBrithness.ConvertXValue(tempX0, tempX1),
                    Y = buttons[i].EvvarixHcl.EvvarixBrithness.ConvertYValue(tempY0),
                    IsNew = false,
                    IsDragging = false,
                    IsSelected = false,
                    IsEnabled = true,
                    CanvasLeft = 30,
                    CanvasBottom = 10
                };
                buttons[i].EvvarixHcl.EvvarixBrithness.DiagramNodes.Add(nodeNew);
            }
            buttons[i].EvvarixHcl.EvvarixBrithness.SortNodes();

            for (var j = 0; j < pointsDatabtColor0.Length; j++)
            {
                var temp = pointsDatabtColor0[j].Split(':');
                // Any hour part containing a dot is replaced by 100 before conversion. The minute
                // part is passed through unchanged.
                if (temp[0].Contains(".")) temp[0] = "100";
                // Converted the same way as the brightness curve above.
                var tempX0 = Convert.ToDouble(temp[0]);
                var tempX1 = Convert.ToDouble(temp[1]);
                var tempY0 = Convert.ToDouble(pointsDatabtColor1[j]);

                // Like the brightness loop, except for how Y is converted.
                var nodeNew = new DiagramNode
                {
                    XStepNode = buttons[i].EvvarixHcl.EvvarixColor16K.XStep,
                    XStepValueNode = buttons[i].EvvarixHcl.EvvarixColor16K.XStepValue,
                    YStepNode = buttons[i].EvvarixHcl.EvvarixColor16K.YStep,
                    YStepValueNode = buttons[i].EvvarixHcl.EvvarixColor16K.YStepValue,
                    yOffset = 16000,
                    Name = "Node" + 1,
                    X = buttons[i].EvvarixHcl.EvvarixColor16K.ConvertXValue(tempX0, tempX1),
                    Y = buttons[i].EvvarixHcl.EvvarixColor16K.ConvertYValue(16000 - tempY0),
                    IsNew = false,
                    IsDragging = false,
                    IsSelected = false,
                    IsEnabled = true,
                    CanvasLeft = 30,
                    CanvasBottom = 10,
                };
                buttons[i].EvvarixHcl.EvvarixColor16K.DiagramNodes.Add(nodeNew);
            }
            buttons[i].EvvarixHcl.EvvarixColor16K.SortNodes();
        }

        /// <summary>
        /// Applies one DayRoutine box to its button. Mode selects the editor: the dynamic editor Dn
        /// rebuilds several curves from pairs of rows, and the static editor Df rebuilds one curve
        /// plus four slider values. Sensor dependence then chooses between the lux and lumen axes
        /// in either branch.
        /// </summary>
        public void DedicatedButtonDayRoutineFunction(DayRoutineVariableBox drvb, ButtonCommandViewModel[] buttons)
        {
            ProgramSourcePath = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
            ResourcesDirectorPath = ProgramSourcePath + "\\Resources\\commandsico\\";
            var i = drvb.ButtonNumber - 1;

            buttons[i].SelectedCommand = AvailableCommands.DayRoutine;
            buttons[i].BorderButtonColor = GlobalVars.ActiveButtonColorBrush;
            buttons[i].ButtonAtribution = (AvailableButtons)Enum.Parse(typeof(AvailableButtons), "Button" + drvb.ButtonNumber, true);
            buttons[i].SelectUserControl = buttons[i].DayRoutine;

            buttons[i].ButtonName = drvb.DayRoutineValuebuttonname;
            buttons[i].IconPath = ResourcesDirectorPath + drvb.DayRoutineIcon + ".png";
            buttons[i].ConfigurationNameInput = drvb.DayRoutineValuebuttonname;
            buttons[i].DayRoutine.ExpertModusIsChecked = true;

            // Mode true means the dynamic editor. SavetoXmlFile writes Mode from
            // DynamicSettingsIsChecked, which this branch sets back.
            if (drvb.Mode)
            {
                buttons[i].DayRoutine.DynamicSettingsIsChecked = true;

                // Curve 0 is cleared here so its axes can be set on an empty diagram. The loop
                // below clears every loaded curve again before filling it.
                buttons[i].DayRoutine.Dn.UCData[0].LoadNodes.Clear();
                buttons[i].DayRoutine.Dn.UCData[0].DiagramNodes.Clear();
                buttons[i].DayRoutine.Dn.UCData[0].DiagramConnectors.Clear();
                // 1440 minutes over 288 levels gives one X step per 5 minutes.
                buttons[i].DayRoutine.Dn.UCData[0].XaxisNumLevels = 288;
                buttons[i].DayRoutine.Dn.UCData[0].XaxisMaxValue = 1440;
                if (drvb.LightSensrDependece)
                {
                    buttons[i].DayRoutine.Dn.LightSensorDependence = true;
                    buttons[i].DayRoutine.Dn.LuxOrLumens = "lux";
                    // The Y axis unit must be set before CalculateYstep below, because the step
                    // depends on the axis limits.
                    buttons[i].DayRoutine.Dn.UCData[0].ChangeYAxisData(TypeOfYData.Lux);
                    // 1200 lux over 200 levels gives a Y step of 6. The lumen branch, 20000 over
                    // 200, gives 100.
                    buttons[i].DayRoutine.Df.UCData.YaxisNumLevels = 200;
                    buttons[i].DayRoutine.Df.UCData.YaxisMaxValue = 1200;
                }
                else
                {
                    buttons[i].DayRoutine.Dn.LightSensorDependence = false;
                    buttons[i].DayRoutine.Dn.LuxOrLumens = "lumen";
                    buttons[i].DayRoutine.Dn.UCData[0].ChangeYAxisData(TypeOfYData.Lumen);
                    buttons[i].DayRoutine.Df.UCData.YaxisNumLevels = 200;
                    buttons[i].DayRoutine.Df.UCData.YaxisMaxValue = 20000;
                }
                // Only curve 0 has its Y step recalculated here. The other curves keep their
                // current steps when their nodes are built.
                buttons[i].DayRoutine.Dn.UCData[0].CalculateYstep();
                // Keeps the control in loading mode while every curve is rebuilt. The policy check
                // runs only once afterwards, on the complete set.
                buttons[i].DayRoutine.Dn.IsLoading = true;

                // The dynamic routine file holds ten rows, Row0 to Row9: a times row and a values
                // row for each of five curves. Even indices fill bufor0 and odd ones fill bufor1.
                // More than ten rows would overrun these five-slot buffers.
                var bufor0 = new string[5];
                // Filled by position: row 1 goes to bufor1[0], row 3 to bufor1[1], and so on.
                var bufor1 = new string[5];
                var j = 0;
                var t = 0;
                for (var q = 0; q < drvb.DataPoints.Count; q++)
                {
                    if (IsEven(q))
                    {
                        bufor0[j] = drvb.DataPoints[q];
                        j++;
                    }

                    if (IsOdd(q))
                    {
                        bufor1[t] = drvb.DataPoints[q];
                        t++;
                    }
                }

                // Reads UCData.Length - 1 curves, each a times row paired with a values row at the
                // same index. With the five buffered pairs, this covers up to six curve slots. The
                // save writes curves 0 to 4.
                for (var n = 0; n < buttons[i].DayRoutine.Dn.UCData.Length - 1; n++)
                {
                    // A missing row leaves its buffer slot null, and Split then throws. A dynamic
                    // entry therefore needs a times and values pair for every curve read here.
                    var pointsDate = bufor0[n].Split(';');
                    var pointsDatabt = bufor1[n].Split(';');

                    buttons[i].DayRoutine.Dn.UCData[n].LoadNodes.Clear();
                    buttons[i].DayRoutine.Dn.UCData[n].DiagramNodes.Clear();
                    buttons[i].DayRoutine.Dn.UCData[n].DiagramConnectors.Clear();

                    // The times and values rows must hold the same number of items, because both
                    // are indexed by p.
                    for (var p = 0; p < pointsDate.Length; p++)
                    {
                        var temp = pointsDate[p].Split(':');
                        if (temp[0].Contains(".")) temp[0] = "100";
                        var tempX0 = GlobalMethods.Str2Doub(temp[0]);
                        var tempX1 = GlobalMethods.Str2Doub(temp[1]);
                        var tempY0 = GlobalMethods.Str2Doub(pointsDatabt[p]);

                        var nodeNew = new DiagramNode
                        {
                            XStepNode = buttons[i].DayRoutine.Dn.UCData[n].XStep,
                            XStepValueNode = buttons[i].DayRoutine.Dn.UCData[n].XStepValue,
                            YStepNode = buttons[i].DayRoutine.Dn.UCData[n].YStep,
                            YStepValueNode = buttons[i].DayRoutine.Dn.UCData[n].YStepValue,
                            Name = "Node" + 1,
                            X = buttons[i].DayRoutine.Dn.UCData[n].ConvertXValue(tempX0, tempX1),
                            Y = buttons[i].DayRoutine.Dn.UCData[n].ConvertYValue(tempY0),
                            IsNew = false,
                            IsDragging = false,
                            IsSelected = false,
                            IsEnabled = true,
                            CanvasLeft = 30,
                            CanvasBottom = 10
                        };
                        buttons[i].DayRoutine.Dn.UCData[n].DiagramNodes.Add(nodeNew);
                    }
                    // Sorting after all nodes are added means the file order of points does not
                    // matter.
                    buttons[i].DayRoutine.Dn.UCData[n].SortNodes();
                }
                // The policy check runs after loading is switched off.
                buttons[i].DayRoutine.Dn.IsLoading = false;
                // Runs on the complete set of curves.
                buttons[i].DayRoutine.Dn.ApplyEditingMode();
            }
            else
            {
                // Static editor: one brightness curve in Df.UCData and four slider values.
                buttons[i].DayRoutine.DynamicSettingsIsChecked = false;

                // Clearing first makes the loaded curve replace any curve already on the button.
                buttons[i].DayRoutine.Df.UCData.LoadNodes.Clear();
                buttons[i].DayRoutine.Df.UCData.DiagramNodes.Clear();
                buttons[i].DayRoutine.Df.UCData.DiagramConnectors.Clear();
                buttons[i].DayRoutine.Df.UCData.XaxisNumLevels = 288;
                buttons[i].DayRoutine.Df.UCData.XaxisMaxValue = 1440;

                if (drvb.LightSensrDependece)
                {
                    // Set before the sensor settings change and cleared after them, so the control
                    // can tell this batch of property changes apart from user edits.
                    buttons[i].DayRoutine.Df.InUpgradeLoop = true;
                    buttons[i].DayRoutine.Df.LightSensorDependence = true;
                    buttons[i].DayRoutine.Df.LuxOrLumens = "lux";
                    buttons[i].DayRoutine.Df.DoffEonSensorDependenceSensorMaxValue = 1200;
                    // The slider step matches the axis: 1200 / 10 gives 120 positions for lux, and
                    // 20000 / 100 gives 200 positions for lumen.
                    buttons[i].DayRoutine.Df.DoffEonSensorDependenceSensorStep = 10;
                    buttons[i].DayRoutine.Df.UCData.YaxisNumLevels = 200;
                    buttons[i].DayRoutine.Df.UCData.YaxisMaxValue = 1200;
                    buttons[i].DayRoutine.Df.InUpgradeLoop = false;
                }
                else
                {
                    buttons[i].DayRoutine.Df.InUpgradeLoop = true;
                    buttons[i].DayRoutine.Df.LightSensorDependence = false;
                    buttons[i].DayRoutine.Df.LuxOrLumens = "lumen";
                    buttons[i].DayRoutine.Df.DoffEonSensorDependenceSensorMaxValue = 20000;
                    buttons[i].DayRoutine.Df.DoffEonSensorDependenceSensorStep = 100;
                    buttons[i].DayRoutine.Df.UCData.YaxisNumLevels = 200;
                    buttons[i].DayRoutine.Df.UCData.YaxisMaxValue = 20000;
                    buttons[i].DayRoutine.Df.InUpgradeLoop = false;
                }
                // Runs after both branches have set the Y axis limits, so the node Y conversion
                // below uses the new step.
                buttons[i].DayRoutine.Df.UCData.CalculateYstep();

                // Static mode layout: entry 0 is times, entry 1 is values, and entries 2 to 5 are
                // the four slider values, in the order the save writes Row0 to Row5.
                var pointsDate = drvb.DataPoints[0].Split(';');
                // The values row is indexed by the same position as the times row, so both must
                // have the same count.
                var pointsDatabt = drvb.DataPoints[1].Split(';');

                // Nodes here are named by position, Node1, Node2 and so on.
                for (var j = 0; j < pointsDate.Length; j++)
                {
                    var temp = pointsDate[j].Split(':');
                    if (temp[0].Contains(".")) temp[0] = "100";
                    var tempX0 = GlobalMethods.Str2Doub(temp[0]);
                    var tempX1 = GlobalMethods.Str2Doub(temp[1]);
                    var tempY0 = GlobalMethods.Str2Doub(pointsDatabt[j]);

                    var nodeNew = new DiagramNode
                    {
                        XStepNode = buttons[i].DayRoutine.Df.UCData.XStep,
                        XStepValueNode = buttons[i].DayRoutine.Df.UCData.XStepValue,
                        YStepNode = buttons[i].DayRoutine.Df.UCData.YStep,
                        YStepValueNode = buttons[i].DayRoutine.Df.UCData.YStepValue,
                        Name = "Node" + (j + 1),
                        X = buttons[i].DayRoutine.Df.UCData.ConvertXValue(tempX0, tempX1),
                        Y = buttons[i].DayRoutine.Df.UCData.ConvertYValue(tempY0),
                        IsNew = false,
                        IsDragging = false,
                        CanvasLeft = 30,
                        CanvasBottom = 10
                    };
                    buttons[i].DayRoutine.Df.UCData.DiagramNodes.Add(nodeNew);
                }   
                // Sorting makes the stored order of points irrelevant here as well.
                buttons[i].DayRoutine.Df.UCData.SortNodes();

                buttons[i].DayRoutine.Df.DoffEonSensorDependenceSensor = Convert.ToDouble(pointsDatabt[2]);
                // Entries 2 to 5 must exist. A static entry with fewer than six rows throws here,
                // and the load shows the read error.
                _firstslider = GlobalMethods.Str2Doub(drvb.DataPoints[2]);
                _secondslider = GlobalMethods.Str2Doub(drvb.DataPoints[3]);
                _thirdslider = GlobalMethods.Str2Doub(drvb.DataPoints[4]);
                _fourtslider = GlobalMethods.Str2Doub(drvb.DataPoints[5]);
                buttons[i].DayRoutine.Df.FirstSliderValue = _firstslider;
                buttons[i].DayRoutine.Df.SecondSliderValue = _secondslider;
                buttons[i].DayRoutine.Df.ThirdSliderValue = _thirdslider;
                buttons[i].DayRoutine.Df.FourKSliderValue = _fourtslider;

                // Matches a colour preset only when all four slider values are equal exactly. If
                // none match, the result is null. If more than one matches, SingleOrDefault
                // throws.
                buttons[i].DayRoutine.Df.LightColorListSelectedValueDoffEon =
                    buttons[i].DayRoutine.Df.LightColorListDoffEon.SingleOrDefault(x =>
                    x.LightColor2200Kproc == _firstslider && x.LightColor2700Kproc == _secondslider &&
                    x.LightColor6500Kproc == _thirdslider && x.LightColorBlueproc == _fourtslider);
                // Connectors are turned off for the static routine after its nodes are loaded and
                // sorted.
                buttons[i].DayRoutine.Df.UCData.EnableDisableAllConnectors(false);
            }
        }

        /// <summary>
        /// Applies one examination light box to its button: kind, light index, slider value, name
        /// and icon, then the sixteen combining flags from Data0 and Data1.
        /// </summary>
        public void DedicatedButtonExaminationLightFunction(ExaminationLightVariableBox elvb, ButtonCommandViewModel[] buttons)
        {
            ProgramSourcePath = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
            ResourcesDirectorPath = ProgramSourcePath + "\\Resources\\commandsico\\";
            var i = elvb.ButtonNumber - 1;

            buttons[i].SelectedCommand = AvailableCommands.ExaminationLight;
            buttons[i].BorderButtonColor = GlobalVars.ActiveButtonColorBrush;
            buttons[i].ButtonAtribution = (AvailableButtons)Enum.Parse(typeof(AvailableButtons), "Button" + elvb.ButtonNumber, true);
            buttons[i].SelectUserControl = buttons[i].ExaminationLight;

            // This is also the index SavetoXmlFile checks against its seven flags, so a loaded
            // value must be 0 to 6 for a later save of the same buttons to succeed.
            buttons[i].ExaminationLight.ExaminationLightSelectedItem = elvb.ExaminationLightLight;
            buttons[i].ExaminationLight.ExaminationLightSliderValue = elvb.ExaminationLightValue;
            buttons[i].ButtonName = elvb.ExaminationLightValuebuttonname;
            buttons[i].IconPath = ResourcesDirectorPath + elvb.ExaminationLightValueIcon + ".png";
            buttons[i].ConfigurationNameInput = elvb.ExaminationLightValuebuttonname;

            // The casts keep only the low byte of each data value.
            var outByte0 = new BitArray(new[] { (byte)elvb.Data0 });
            var outByte1 = new BitArray(new[] { (byte)elvb.Data1 });

            var masterConditions = new bool[16];

            // Same packing as the lighting-bus command: element k is bit k of Data0 and element
            // 8+k is bit k of Data1. For example, Data0 = 1 and Data1 = 128 set indices 0 and 15.
            // The save path writes these bytes back in the same order.
            for (var j = 0; j < masterConditions.Length / 2; j++) masterConditions[7 - j] = outByte0[j];
            for (var j = 0; j < masterConditions.Length / 2; j++) masterConditions[15 - j] = outByte1[j];

            Array.Reverse(masterConditions, 0, 8);
            Array.Reverse(masterConditions, 8, 8);

            buttons[i].ExaminationLight.CombiningCommandsButtonEx = masterConditions;
        }
        #endregion

        #region Method_imports
        /// <summary>
        /// Returns true only when the file opens with no sharing and is non-empty. A locked,
        /// missing or empty file gives false.
        /// </summary>
        public static bool IsFileReady(string filename)
        {
            try
            {
                // Opening with FileShare.None fails while any other handle is open. The using
                // block closes the stream before returning, so the caller can open the file next.
                using (var inputStream = File.Open(filename, FileMode.Open, FileAccess.Read, FileShare.None))
                    return inputStream.Length > 0;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the raw FileVersion text, such as "v3", or "v1" when the file has none.
        /// ReadFromXmlFile strips the first character of this text to get the number.
        /// </summary>
        public static string ReadFileVersionFromXmlFile(string filepath, string filename)
        {
            try
            {
                var sFileVersion = "";
                var filePath = filepath + filename;
                // Waits up to two seconds for the file to open exclusively with content; a file
                // that stays missing, empty or locked then fails to load and gives null.
                for (var i = 0; i < 20 && !IsFileReady(filePath); i++) System.Threading.Thread.Sleep(100);
                // Loaded even when the wait above ran out. A file that is still locked, missing or
                // empty then throws and gives null.
                var xmlDoc = XDocument.Load(filePath);
                // The Any check looks for FileVersion under any Infos element. The loop then reads
                // FileVersion from every Infos, so an Infos without one throws and gives null.
                if (xmlDoc.Descendants("Infos").Descendants("FileVersion").Any())
                {
                    // With several Infos elements, the last FileVersion wins.
                    foreach (var infos in xmlDoc.Descendants("Infos"))
                    {
                        sFileVersion = infos.Element("FileVersion").Value;
                    }
                }
                else
                {
                    sFileVersion = "v1";
                }
                return sFileVersion;
            }
            catch (Exception)
            {
                // Any failure, including a malformed document, returns null rather than a version.
                return null;
            }
        }
        /// <summary>
        /// Applies a whole configuration file to the given view models. Path and name are
        /// concatenated as given, so filepath must end with a separator.
        /// </summary>
        public void ReadFromXmlFile(string filepath, string filename, ButtonCommandViewModel[] buttons, ButtonIlluminationViewModel illumination,
            ButtonGeneralSettingsViewModel general, EarthSeasonsSelectorViewModel ess, DALIcommandTWViewModel dalitw)
        {
            // A failure anywhere in this block only shows the read error dialog. Settings and
            // buttons already applied before the failing element stay applied.
            try
            {
                // Sections are applied in this order: version, seasons and tunable white for
                // version 3 and later, general settings, illumination, then buttons by ID. Each
                // section writes into its view model as soon as it is read.
                var sFileVersion = "";
                var filePath = filepath + filename;
                // Loaded without the readiness wait that ReadFileVersionFromXmlFile uses. A locked
                // or missing file goes straight to the read error dialog.
                var xmlDoc = XDocument.Load(filePath);
                if (xmlDoc.Descendants("Infos").Descendants("FileVersion").Any())
                {
                    var stringFileVersion = from c in xmlDoc.Descendants("Infos")
                                            select new
                                            {
                                                FileVersion = c.Element("FileVersion").Value
                                            };

                    // With several Infos elements the last FileVersion wins, as in
                    // ReadFileVersionFromXmlFile.
                    foreach (var recoverConfigurationInfos in stringFileVersion)
                    {
                        sFileVersion = recoverConfigurationInfos.FileVersion;
                    }
                }
                else
                {
                    sFileVersion = "v1";
                }
                // The version text is expected as a one-character prefix followed by a number. For
                // example, "v3" gives 3. A file without FileVersion counts as version 1.
                general.FileVersion = Convert.ToInt32(sFileVersion.Remove(0, 1));

                // In version 3 and higher Earth Seasons function was introduced.
                if (general.FileVersion >= 3)
                {
                    // Version 3 and later may hold the seasons block. Older files leave the
                    // seasons view model as it is.
                    if (xmlDoc.Descendants("EarthSeasonsSelector").Any())
                    {
                        // Every child is read through Element(...).Value. A seasons block missing
                        // any of the twelve children throws NullReferenceException, and the load
                        // ends there.
                        var stringESSelection = from c in xmlDoc.Descendants("EarthSeasonsSelector")
                                                select new
                                                {
                                                    EnableEarthSeasonsSelectorMode = c.Element("EnableEarthSeasonsSelectorMode").Value,
                                                    Date1 = c.Element("Date1").Value,
                                                    Date2 = c.Element("Date2").Value,
                                                    Date3 = c.Element("Date3").Value,
                                                    Date4 = c.Element("Date4").Value,
                                                    Date5 = c.Element("Date5").Value,
                                                    Date6 = c.Element("Date6").Value,
                                                    DST = c.Element("DST").Value,
                                                    Country = c.Element("Country").Value,
                                                    City = c.Element("City").Value,
                                                    Latitude = c.Element("Latitude").Value,
                                                    Longitude = c.Element("Longitude").Value,
                                                };
                        foreach (var r in stringESSelection)
                        {
                            // FileLoading is raised around the whole apply step and cleared after
                            // SetLocation.
                            ess.FileLoading = true;
                            // XElement stores a bool as "true" or "false", and Convert.ToBoolean
                            // reads that text case-insensitively.
                            ess.EarthSeasonsEnabled = Convert.ToBoolean(r.EnableEarthSeasonsSelectorMode);

                            List<DateTime> times = new List<DateTime>();
                            // Dates are parsed with the current culture. They were written with
                            // DateTime.ToString, so a file read under a different culture may fail
                            // to parse.
                            times.Add(Convert.ToDateTime(r.Date1));
                            // Six dates are expected, Date1 to Date6, in this order.
                            times.Add(Convert.ToDateTime(r.Date2));
                            times.Add(Convert.ToDateTime(r.Date3));
                            times.Add(Convert.ToDateTime(r.Date4));
                            times.Add(Convert.ToDateTime(r.Date5));
                            times.Add(Convert.ToDateTime(r.Date6));

                            // DST is stored as 0 or 1, so it passes through an integer before
                            // becoming a bool.
                            ess.AutomaticDateEnabled = Convert.ToBoolean(Convert.ToInt32(r.DST));

                            // LoadData gets the six dates in file order. The save wrote them from
                            // seasons nodes 1 to 6, so the first date goes back to the node after
                            // node 0.
                            ess.UCData.LoadData(times);

                            // Coordinates are parsed culture-invariant. XElement writes doubles
                            // the same way, so the save and load formats agree.
                            ess.DefaultLatitudeCoordinate = double.Parse(r.Latitude, CultureInfo.InvariantCulture);
                            // Written by the save from LatitudeCoordinate and LongitudeCoordinate,
                            // and applied here to the Default coordinate properties.
                            ess.DefaultLongitudeCoordinate = double.Parse(r.Longitude, CultureInfo.InvariantCulture);
                            // The country match is an exact, case-sensitive Equals. An unknown
                            // country leaves DefaultCountry and SelectedCoutry null.
                            ess.DefaultCountry = ess.Countries.FirstOrDefault(x => (x).Equals(Convert.ToString(r.Country)));
                            ess.SelectedCoutry = ess.DefaultCountry;

                            // A city is looked up only when the saved country exists in the list.
                            // Otherwise DefaultCity keeps its previous value.
                            if (ess.SelectedCoutry != null)
                            {
                                // An unknown city leaves DefaultCity null.
                                ess.DefaultCity = ess.Cities.FirstOrDefault(x => (x).Equals(Convert.ToString(r.City)));
                            }
                            // Runs after country, city and coordinates are set, while FileLoading
                            // is still true.
                            ess.SetLocation();
                            ess.FileLoading = false;
                        }
                    }
                }

                // In version 3 and higher the expert mode for tunableWhite was introduced.
                if (general.FileVersion >= 3)
                {
                    if (xmlDoc.Descendants("ExpertModeTunableWhite").Any())
                    {
                        // Every one of the 38 children must be present, or .Value throws and the
                        // load ends.
                        var stringDALItwCommand = from c in xmlDoc.Descendants("ExpertModeTunableWhite")
                                                  select new
                                                  {
                                                      EnableExpertModeTunableWhite = c.Element("EnableExpertModeTunableWhite").Value,
                                                      Point1 = c.Element("Point1Yvalue").Value,
                                                      Point2 = c.Element("Point2Yvalue").Value,
                                                      Point3 = c.Element("Point3Yvalue").Value,
                                                      Point4 = c.Element("Point4Yvalue").Value,
                                                      Point5 = c.Element("Point5Yvalue").Value,
                                                      Point6 = c.Element("Point6Yvalue").Value,
                                                      Point7 = c.Element("Point7Yvalue").Value,
                                                      Point8 = c.Element("Point8Yvalue").Value,
                                                      Point9 = c.Element("Point9Yvalue").Value,
                                                      Point10 = c.Element("Point10Yvalue").Value,
                                                      Point11 = c.Element("Point11Yvalue").Value,
                                                      Point12 = c.Element("Point12Yvalue").Value,
                                                      Point13 = c.Element("Point13Yvalue").Value,
                                                      Point14 = c.Element("Point14Yvalue").Value,
                                                      Point15 = c.Element("Point15Yvalue").Value,
                                                      Point16 = c.Element("Point16Yvalue").Value,
                                                      Point17 = c.Element("Point17Yvalue").Value,
                                                      Point18 = c.Element("Point18Yvalue").Value,
                                                      Point19 = c.Element("Point19Yvalue").Value,
                                                      Point20 = c.Element("Point20Yvalue").Value,
                                                      Point21 = c.Element("Point21Yvalue").Value,
                                                      Point22 = c.Element("Point22Yvalue").Value,
                                                      Point23 = c.Element("Point23Yvalue").Value,
                                                      Point24 = c.Element("Point24Yvalue").Value,
                                                      Point25 = c.Element("Point25Yvalue").Value,
                                                      Point26 = c.Element("Point26Yvalue").Value,
                                                      Point27 = c.Element("Point27Yvalue").Value,
                                                      Point28 = c.Element("Point28Yvalue").Value,
                                                      Point29 = c.Element("Point29Yvalue").Value,
                                                      Point30 = c.Element("Point30Yvalue").Value,
                                                      Point31 = c.Element("Point31Yvalue").Value,
                                                      Point32 = c.Element("Point32Yvalue").Value,
                                                      Point33 = c.Element("Point33Yvalue").Value,
                                                      Point34 = c.Element("Point34Yvalue").Value,
                                                      Point35 = c.Element("Point35Yvalue").Value,
                                                      Point36 = c.Element("Point36Yvalue").Value,
                                                      AddressWW = c.Element("AddressWW").Value,
                                                      AddressCW = c.Element("AddressCW").Value
                                                  };

                        foreach (var r in stringDALItwCommand)
                        {
                            // Read with Convert.ToBoolean from the lowercase text XElement wrote.
                            dalitw.DaliTWEnabled = Convert.ToBoolean(r.EnableExpertModeTunableWhite);
                            // Node k takes Point(k + 1). Points are parsed culture-invariant,
                            // matching the way XElement wrote them as doubles.
                            dalitw.UCData.DiagramNodes[0].Y = double.Parse(r.Point1, CultureInfo.InvariantCulture);
                            dalitw.UCData.DiagramNodes[1].Y = double.Parse(r.Point2, CultureInfo.InvariantCulture);
                            dalitw.UCData.DiagramNodes[2].Y = double.Parse(r.Point3, CultureInfo.InvariantCulture);
                            dalitw.UCData.DiagramNodes[3].Y = double.Parse(r.Point4, CultureInfo.InvariantCulture);
                            dalitw.UCData.DiagramNodes[4].Y = double.Parse(r.Point5, CultureInfo.InvariantCulture);
                            dalitw.UCData.DiagramNodes[5].Y = double.Parse(r.Point6, CultureInfo.InvariantCulture);
                            dalitw.UCData.DiagramNodes[6].Y = double.Parse(r.Point7, CultureInfo.InvariantCulture);
                            dalitw.UCData.DiagramNodes[7].Y = double.Parse(r.Point8, CultureInfo.InvariantCulture);
                            dalitw.UCData.DiagramNodes[8].Y = double.Parse(r.Point9, CultureInfo.InvariantCulture);
                            dalitw.UCData.DiagramNodes[9].Y = double.Parse(r.Point10, CultureInfo.InvariantCulture);
                            dalitw.UCData.DiagramNodes[10].Y = double.Parse(r.Point11, CultureInfo.InvariantCulture);
                            dalitw.UCData.DiagramNodes[11].Y = double.Parse(r.Point12, CultureInfo.InvariantCulture);
                            dalitw.UCData.DiagramNodes[12].Y = double.Parse(r.Point13, CultureInfo.InvariantCulture);
                            dalitw.UCData.DiagramNodes[13].Y = double.Parse(r.Point14, CultureInfo.InvariantCulture);
                            dalitw.UCData.DiagramNodes[14].Y = double.Parse(r.Point15, CultureInfo.InvariantCulture);
                            dalitw.UCData.DiagramNodes[15].Y = double.Parse(r.Point16, CultureInfo.InvariantCulture);
                            dalitw.UCData.DiagramNodes[16].Y = double.Parse(r.Point17, CultureInfo.InvariantCulture);
                            dalitw.UCData.DiagramNodes[17].Y = double.Parse(r.Point18, CultureInfo.InvariantCulture);
                            dalitw.UCData.DiagramNodes[18].Y = double.Parse(r.Point19, CultureInfo.InvariantCulture);
                            dalitw.UCData.DiagramNodes[19].Y = double.Parse(r.Point20, CultureInfo.InvariantCulture);
                            dalitw.UCData.DiagramNodes[20].Y = double.Parse(r.Point21, CultureInfo.InvariantCulture);
                            dalitw.UCData.DiagramNodes[21].Y = double.Parse(r.Point22, CultureInfo.InvariantCulture);
                            dalitw.UCData.DiagramNodes[22].Y = double.Parse(r.Point23, CultureInfo.InvariantCulture);
                            dalitw.UCData.DiagramNodes[23].Y = double.Parse(r.Point24, CultureInfo.InvariantCulture);
                            dalitw.UCData.DiagramNodes[24].Y = double.Parse(r.Point25, CultureInfo.InvariantCulture);
                            dalitw.UCData.DiagramNodes[25].Y = double.Parse(r.Point26, CultureInfo.InvariantCulture);
                            dalitw.UCData.DiagramNodes[26].Y = double.Parse(r.Point27, CultureInfo.InvariantCulture);
                            dalitw.UCData.DiagramNodes[27].Y = double.Parse(r.Point28, CultureInfo.InvariantCulture);
                            dalitw.UCData.DiagramNodes[28].Y = double.Parse(r.Point29, CultureInfo.InvariantCulture);
                            dalitw.UCData.DiagramNodes[29].Y = double.Parse(r.Point30, CultureInfo.InvariantCulture);
                            dalitw.UCData.DiagramNodes[30].Y = double.Parse(r.Point31, CultureInfo.InvariantCulture);
                            dalitw.UCData.DiagramNodes[31].Y = double.Parse(r.Point32, CultureInfo.InvariantCulture);
                            dalitw.UCData.DiagramNodes[32].Y = double.Parse(r.Point33, CultureInfo.InvariantCulture);
                            dalitw.UCData.DiagramNodes[33].Y = double.Parse(r.Point34, CultureInfo.InvariantCulture);
                            dalitw.UCData.DiagramNodes[34].Y = double.Parse(r.Point35, CultureInfo.InvariantCulture);
                            dalitw.UCData.DiagramNodes[35].Y = double.Parse(r.Point36, CultureInfo.InvariantCulture);
                            // The diagram carries 38 nodes but the file stores only 36 values. The
                            // last two nodes are filled again from points 1 and 2, so the curve's
                            // tail repeats its start. DiagramNodes must therefore hold at least 38
                            // entries.
                            dalitw.UCData.DiagramNodes[36].Y = double.Parse(r.Point1, CultureInfo.InvariantCulture);
                            dalitw.UCData.DiagramNodes[37].Y = double.Parse(r.Point2, CultureInfo.InvariantCulture);
                            // Matches the stored number against DalIsubaddressValue in dalitw's
                            // own list.
                            dalitw.SelectedDaliWW = dalitw.DalIaddressess.Where(x => x.DalIsubaddressValue.Equals(Convert.ToInt32(r.AddressWW))).FirstOrDefault();
                            // When the saved address is not in the list, the white channels fall
                            // back to the last two collected addresses: warm white takes the
                            // second-to-last and cold white the last. This needs at least two
                            // collected addresses.
                            if (dalitw.SelectedDaliWW == null) dalitw.SelectedDaliWW = Dali.DaliDAPCAddressessCollected[Dali.DaliDAPCAddressessCollected.Count - 2];
                            // Cold white is matched the same way as warm white.
                            dalitw.SelectedDaliCW = dalitw.DalIaddressess.Where(x => x.DalIsubaddressValue.Equals(Convert.ToInt32(r.AddressCW))).FirstOrDefault();
                            if (dalitw.SelectedDaliCW == null) dalitw.SelectedDaliCW = Dali.DaliDAPCAddressessCollected[Dali.DaliDAPCAddressessCollected.Count - 1];
                        }
                    }
                }
                if (xmlDoc.Descendants("GeneralSettings").Any())
                {
                    // Version 1 files know only the first five general settings. A missing
                    // RestartDayRoutineDaily defaults to true.
                    if (general.FileVersion == 1)
                    {
                        // A version 1 file with RestartDayRoutineDaily reads the stored value. One
                        // without it takes the branch below, where the query puts in
                        // true.ToString().
                        if (xmlDoc.Descendants("GeneralSettings").Descendants("RestartDayRoutineDaily").Any())
                        {
                            var stringGeneralSetting = from c in xmlDoc.Descendants("GeneralSettings")
                                                       select new
                                                       {
                                                           ReadingLightOnMaximumValue = c.Element("ReadingLightOnMaximumValue").Value,
                                                           ReadingLightOnMiddleValue = c.Element("ReadingLightOnMiddleValue").Value,
                                                           ReadingLightFollowUpTime = c.Element("ReadingLightFollowUpTime").Value,
                                                           NurseLightOnValue = c.Element("NurseLightOnValue").Value,
                                                           PressTimeToActivateSecondFunctionLayer = c.Element("PressTimeToActivateSecondFunctionLayer").Value,
                                                           RestartDayRoutineDaily = c.Element("RestartDayRoutineDaily").Value
                                                       };
                            foreach (var r in stringGeneralSetting)
                            {
                                general.ReadingLightOnMaximumValue = Convert.ToInt32(r.ReadingLightOnMaximumValue);
                                general.ReadingLightOnMiddleValue = Convert.ToInt32(r.ReadingLightOnMiddleValue);
                                // ReadingLightFollowUpTime maps to LightTurnOffThresholdMinutes,
                                // the same property the save caps before writing it under this
                                // name.
                                general.LightTurnOffThresholdMinutes = Convert.ToInt32(r.ReadingLightFollowUpTime);
                                general.NurseLightOnValue = Convert.ToInt32(r.NurseLightOnValue);
                                general.PressTimeToActivateSecondFunctionLayer = Convert.ToInt32(r.PressTimeToActivateSecondFunctionLayer);
                                // bool.Parse accepts the "True" or "False" text that the save
                                // writes with ToString.
                                general.RestartDayRoutineBinding = bool.Parse(r.RestartDayRoutineDaily);
                            }
                        }
                        else
                        {
                            // Version 1 file without the restart flag: the five numbers are read
                            // and the flag is set to true.
                            var stringGeneralSetting = from c in xmlDoc.Descendants("GeneralSettings")
                                                       select new
                                                       {
                                                           ReadingLightOnMaximumValue = c.Element("ReadingLightOnMaximumValue").Value,
                                                           ReadingLightOnMiddleValue = c.Element("ReadingLightOnMiddleValue").Value,
                                                           ReadingLightFollowUpTime = c.Element("ReadingLightFollowUpTime").Value,
                                                           NurseLightOnValue = c.Element("NurseLightOnValue").Value,
                                                           PressTimeToActivateSecondFunctionLayer = c.Element("PressTimeToActivateSecondFunctionLayer").Value,
                                                           RestartDayRoutineDaily = true.ToString()
                                                       };
                            foreach (var r in stringGeneralSetting)
                            {
                                general.ReadingLightOnMaximumValue = Convert.ToInt32(r.ReadingLightOnMaximumValue);
                                general.ReadingLightOnMiddleValue = Convert.ToInt32(r.ReadingLightOnMiddleValue);
                                general.LightTurnOffThresholdMinutes = Convert.ToInt32(r.ReadingLightFollowUpTime);
                                general.NurseLightOnValue = Convert.ToInt32(r.NurseLightOnValue);
                                general.PressTimeToActivateSecondFunctionLayer = Convert.ToInt32(r.PressTimeToActivateSecondFunctionLayer);
                                general.RestartDayRoutineBinding = bool.Parse(r.RestartDayRoutineDaily);
                            }
                        }
                    }
                    // Version 2 and later may add the demonstration and cleaning flags. They are
                    // read only when RestartDayRoutineDaily is present. Otherwise the flags keep
                    // their current values and the restart flag defaults to true.
                    if (general.FileVersion >= 2)
                    {
                        // Presence is tested for RestartDayRoutineDaily only. A file that has it
                        // but lacks EnableDemonstrationModeAtNight or EnableCleaningMode throws on
                        // .Value in the query below.
                        if (xmlDoc.Descendants("GeneralSettings").Descendants("RestartDayRoutineDaily").Any())
                        {
                            var stringGeneralSetting = from c in xmlDoc.Descendants("GeneralSettings")
                                                       select new
                                                       {
                                                           ReadingLightOnMaximumValue = c.Element("ReadingLightOnMaximumValue").Value,
                                                           ReadingLightOnMiddleValue = c.Element("ReadingLightOnMiddleValue").Value,
                                                           ReadingLightFollowUpTime = c.Element("ReadingLightFollowUpTime").Value,
                                                           NurseLightOnValue = c.Element("NurseLightOnValue").Value,
                                                           PressTimeToActivateSecondFunctionLayer = c.Element("PressTimeToActivateSecondFunctionLayer").Value,
                                                           RestartDayRoutineDaily = c.Element("RestartDayRoutineDaily").Value,
                                                           EnableDemonstrationModeAtNight = c.Element("EnableDemonstrationModeAtNight").Value,
                                                           EnableCleaningMode = c.Element("EnableCleaningMode").Value
                                                       };
                            foreach (var r in stringGeneralSetting)
                            {
                                general.ReadingLightOnMaximumValue = Convert.ToInt32(r.ReadingLightOnMaximumValue);
                                general.ReadingLightOnMiddleValue = Convert.ToInt32(r.ReadingLightOnMiddleValue);
                                general.LightTurnOffThresholdMinutes = Convert.ToInt32(r.ReadingLightFollowUpTime);
                                general.NurseLightOnValue = Convert.ToInt32(r.NurseLightOnValue);
                                general.PressTimeToActivateSecondFunctionLayer = Convert.ToInt32(r.PressTimeToActivateSecondFunctionLayer);
                                general.RestartDayRoutineBinding = bool.Parse(r.RestartDayRoutineDaily);
                                // Parsed with bool.Parse, like the restart flag.
                                general.EnableDemonstrationModeAtNightBinding = bool.Parse(r.EnableDemonstrationModeAtNight);
                                general.EnableCleaningModeBinding = bool.Parse(r.EnableCleaningMode);
                            }
                        }
                        else
                        {
                            // Version 2 or later file without the restart flag: the five numbers
                            // are read, the restart flag becomes true, and the two mode flags are
                            // left as they are.
                            var stringGeneralSetting = from c in xmlDoc.Descendants("GeneralSettings")
                                                       select new
                                                       {
                                                           ReadingLightOnMaximumValue = c.Element("ReadingLightOnMaximumValue").Value,
                                                           ReadingLightOnMiddleValue = c.Element("ReadingLightOnMiddleValue").Value,
                                                           ReadingLightFollowUpTime = c.Element("ReadingLightFollowUpTime").Value,
                                                           NurseLightOnValue = c.Element("NurseLightOnValue").Value,
                                                           PressTimeToActivateSecondFunctionLayer = c.Element("PressTimeToActivateSecondFunctionLayer").Value,
                                                           RestartDayRoutineDaily = true.ToString()
                                                       };
                            foreach (var r in stringGeneralSetting)
                            {
                                general.ReadingLightOnMaximumValue = Convert.ToInt32(r.ReadingLightOnMaximumValue);
                                general.ReadingLightOnMiddleValue = Convert.ToInt32(r.ReadingLightOnMiddleValue);
                                general.LightTurnOffThresholdMinutes = Convert.ToInt32(r.ReadingLightFollowUpTime);
                                general.NurseLightOnValue = Convert.ToInt32(r.NurseLightOnValue);
                                general.PressTimeToActivateSecondFunctionLayer = Convert.ToInt32(r.PressTimeToActivateSecondFunctionLayer);
                                general.RestartDayRoutineBinding = bool.Parse(r.RestartDayRoutineDaily);
                            }
                        }
                    }
                    
                }
                if (xmlDoc.Descendants("ButtonIllumination").Any())
                {
                    var stringIllumination = from c in xmlDoc.Descendants("ButtonIllumination")
                                             select new
                                             {
                                                 // Element names are the ones the save writes, letter
                                                 // for letter. All eleven must be present, or .Value
                                                 // throws.
                                                 ActiveDeviceDayColor = c.Element("ActiveDeviceDayColor").Value,
                                                 ActiveDeviceDayIntensity = c.Element("ActiveDeviceDayIntensity").Value,
                                                 ActiveDeviceNightColor = c.Element("ActiveDeviceNightColor").Value,
                                                 ActiveDeviceNightIntesity = c.Element("ActiveDeviceNightIntensity").Value,
                                                 InactiveDeviceDayColor = c.Element("InactiveDeviceDayColor").Value,
                                                 InactiveDeviceDayIntensity = c.Element("InactiveDeviceDayIntensity").Value,
                                                 InactiveDeviceNightColor = c.Element("InactiveDeviceNightColor").Value,
                                                 InactiveDeviceNightIntesity = c.Element("InactiveDeviceNightIntesity").Value,
                                                 SensorDependedThreshold = c.Element("SensorDependedThreshold").Value,
                                                 ThresholdStartDayPeriod = c.Element("ThresholdStartDayPeriod").Value,
                                                 ThresholdEndDayPeriod = c.Element("ThresholdEndDayPeriod").Value,
                                             };
                    foreach (var r in stringIllumination)
                    {
                        // Starts with the extended colour list enabled so that extended colour
                        // names can be found. It is switched back off only when none of the four
                        // chosen colours needs it.
                        illumination.AdvanceColorList = true;
                        // Every saved colour name must exist in ColorList. A missing one leaves
                        // null, and the AdvanceColor check below then throws into the read error
                        // dialog.
                        illumination.SelectedColorAD = illumination.ColorList.SingleOrDefault(x => x.ColorName == r.ActiveDeviceDayColor);
                        // Intensities are plain integers as the save wrote them.
                        illumination.IntensityAd = Convert.ToInt32(r.ActiveDeviceDayIntensity);
                        illumination.SelectedColorAN = illumination.ColorList.SingleOrDefault(x => x.ColorName == r.ActiveDeviceNightColor);
                        illumination.IntensityAn = Convert.ToInt32(r.ActiveDeviceNightIntesity);
                        illumination.SelectedColorID = illumination.ColorList.SingleOrDefault(x => x.ColorName == r.InactiveDeviceDayColor);
                        illumination.IntensityId = Convert.ToInt32(r.InactiveDeviceDayIntensity);
                        illumination.SelectedColorIN = illumination.ColorList.SingleOrDefault(x => x.ColorName == r.InactiveDeviceNightColor);
                        illumination.IntensityIn = Convert.ToInt32(r.InactiveDeviceNightIntesity);
                        if (!illumination.SelectedColorAD.AdvanceColor &&
                            !illumination.SelectedColorAN.AdvanceColor &&
                            !illumination.SelectedColorID.AdvanceColor &&
                            !illumination.SelectedColorIN.AdvanceColor)
                        {
                            illumination.AdvanceColorList = false;
                        }
                        illumination.DayNightThreshold = Convert.ToInt32(r.SensorDependedThreshold);

                        var d = r.ThresholdStartDayPeriod;
                        var d1 = r.ThresholdEndDayPeriod;
                        // Period times are stored as hour:minute without zero padding, for example
                        // "7:5", as written by the save.
                        var dSplit = d.Split(':');
                        var d1Split = d1.Split(':');
                        illumination.DayNightThreshold = Convert.ToInt32(r.SensorDependedThreshold);
                        // Convert.ToInt32 ignores missing zero padding, so "07:05" and "7:5" read
                        // the same.
                        illumination.TimeDateHoursStartPeriod = Convert.ToInt32(dSplit[0]);
                        illumination.TimeDateMinutesStartPeriod = Convert.ToInt32(dSplit[1]);
                        illumination.TimeDateHoursEndPeriod = Convert.ToInt32(d1Split[0]);
                        illumination.TimeDateMinutesEndPeriod = Convert.ToInt32(d1Split[1]);
                    }
                }
                // IDs count the functions of each kind from 1 and are not button numbers. The save
                // numbers each kind separately, so with twelve buttons no ID goes above 12. The
                // button comes from the Button element.
                for (var i = 1; i <= 12; i++)
                {
                    // For each ID, the four kinds are checked and applied in this order:
                    // examination light, day routine, DALI command, EvvarixHCL. When entries name
                    // the same button, the one applied last sets it. An entry without an ID
                    // attribute makes the int conversion throw.
                    if (xmlDoc.Descendants("Configuration").Descendants("ExaminationLight").Descendants("ExaminationLight").Where(r => (int)r.Attribute("ID") == i).Any())
                    {
                        // A fresh box for each ID, so nothing carries over from the previous ID.
                        var eLightVariableBox = new ExaminationLightVariableBox();
                        // This check covers the whole document. If any examination light entry has
                        // MasterConditions, every entry is read with it, and each must then
                        // contain the element.
                        if (xmlDoc.Descendants("Configuration").Descendants("ExaminationLight").Descendants("ExaminationLight").Descendants("MasterConditions").Any())
                        {
                            // Every entry must have Button, Light, ExaminationLightValue,
                            // Nameofbutton and Icon, or .Value throws.
                            var stringExaminationLight = from c in xmlDoc.Descendants("Configuration").Descendants("ExaminationLight").Descendants("ExaminationLight").Where(r => (int)r.Attribute("ID") == i)
                                                         select new
                                                         {
                                                             ButtonNumber = c.Element("Button").Value,
                                                             ExaminationLight = c.Element("Light").Value,
                                                             ValueExaminationLight = c.Element("ExaminationLightValue").Value,
                                                             Nameofbutton = c.Element("Nameofbutton").Value,
                                                             Icon = c.Element("Icon").Value,
                                                             MasterConditions = c.Element("MasterConditions").Value
                                                         };

                            foreach (var r in stringExaminationLight)
                            {
                                eLightVariableBox.FunctionNumber = i;
                                eLightVariableBox.ButtonNumber = Convert.ToInt32(r.ButtonNumber);
                                eLightVariableBox.ExaminationLightLight = Convert.ToInt32(r.ExaminationLight);
                                eLightVariableBox.ExaminationLightValue = Convert.ToInt32(r.ValueExaminationLight);
                                eLightVariableBox.ExaminationLightValuebuttonname = r.Nameofbutton;
                                eLightVariableBox.ExaminationLightValueIcon = r.Icon;
                                // Stored as "low, high". The space after the comma is accepted by
                                // Convert.ToInt32.
                                var bytesForDatagram = Regex.Split(r.MasterConditions, ",");
                                // Needs two comma-separated parts. A MasterConditions text without
                                // a comma throws on index 1.
                                eLightVariableBox.Data0 = Convert.ToInt32(bytesForDatagram[0]);
                                eLightVariableBox.Data1 = Convert.ToInt32(bytesForDatagram[1]);
                            }
                            // Applied once per ID after the query. The Any check above guarantees
                            // at least one entry filled the box.
                            DedicatedButtonExaminationLightFunction(eLightVariableBox, buttons);
                        }
                        else
                        {
                            var stringExaminationLight = from c in xmlDoc.Descendants("Configuration").Descendants("ExaminationLight").Descendants("ExaminationLight").Where(r => (int)r.Attribute("ID") == i)
                                                         select new
                                                         {
                                                             ButtonNumber = c.Element("Button").Value,
                                                             ExaminationLight = c.Element("Light").Value,
                                                             ValueExaminationLight = c.Element("ExaminationLightValue").Value,
                                                             Nameofbutton = c.Element("Nameofbutton").Value,
                                                             Icon = c.Element("Icon").Value,
                                                         };
                            foreach (var r in stringExaminationLight)
                            {
                                eLightVariableBox.FunctionNumber = i;
                                eLightVariableBox.ButtonNumber = Convert.ToInt32(r.ButtonNumber);
                                eLightVariableBox.ExaminationLightLight = Convert.ToInt32(r.ExaminationLight);
                                eLightVariableBox.ExaminationLightValue = Convert.ToInt32(r.ValueExaminationLight);
                                eLightVariableBox.ExaminationLightValuebuttonname = r.Nameofbutton;
                                eLightVariableBox.ExaminationLightValueIcon = r.Icon;
                                // Entries without master conditions load as both bytes zero, which
                                // means no combined commands.
                                var bytesForDatagram = Regex.Split("0, 0", ",");
                                eLightVariableBox.Data0 = Convert.ToInt32(bytesForDatagram[0]);
                                eLightVariableBox.Data1 = Convert.ToInt32(bytesForDatagram[1]);
                            }
                            DedicatedButtonExaminationLightFunction(eLightVariableBox, buttons);
                        }
                    }
                    if (xmlDoc.Descendants("Configuration").Descendants("DayRoutine").Descendants("DayRoutine").Where(r => (int)r.Attribute("ID") == i).Any())
                    {
                        var dRouteVariableBox = new DayRoutineVariableBox();
                        // DataPoints keeps the children of DayRoutinePoints in document order,
                        // whatever their names, so the DedicatedButton method reads the rows by
                        // position.
                        var stringDayRoutine = from c in xmlDoc.Descendants("Configuration").Descendants("DayRoutine").Descendants("DayRoutine").Where(r => (int)r.Attribute("ID") == i)
                                               select new
                                               {
                                                   Mode = c.Element("Mode").Value,
                                                   ButtonNumber = c.Element("Button").Value,
                                                   IsLightSensorDependence = c.Element("LightSensorDependence").Value,
                                                   DataPoints = c.Elements("DayRoutinePoints").Elements().Select(x => x.Value).ToList(),
                                                   Nameofbutton = c.Element("Nameofbutton").Value,
                                                   Icon = c.Element("Icon").Value
                                               };
                        // Several entries with the same ID leave only the last one's values in the
                        // box. The apply step runs once.
                        foreach (var r in stringDayRoutine)
                        {
                            // The ID only numbers the day routines. The button comes from the
                            // Button element below.
                            dRouteVariableBox.FunctionNumber = i;
                            // Convert.ToBoolean reads the "True" or "False" text the save writes
                            // with ToString.
                            dRouteVariableBox.Mode = Convert.ToBoolean(r.Mode);
                            dRouteVariableBox.ButtonNumber = Convert.ToInt32(r.ButtonNumber);
                            dRouteVariableBox.DataPoints = r.DataPoints;
                            dRouteVariableBox.LightSensrDependece = bool.Parse(r.IsLightSensorDependence);
                            dRouteVariableBox.DayRoutineIcon = r.Icon;
                            dRouteVariableBox.DayRoutineValuebuttonname = r.Nameofbutton;
                        }
                        // Receives the last entry with this ID, built in the loop above.
                        DedicatedButtonDayRoutineFunction(dRouteVariableBox, buttons);
                    }
                    if (xmlDoc.Descendants("Configuration").Descendants("DALIcommand").Descendants("DALIcommand").Where(r => (int)r.Attribute("ID") == i).Any())
                    {
                        var daliCommandVariableBox = new DalIcommandVariableBox();
                        // Every child, MasterConditions included, must be present in a DALI
                        // command entry.
                        var stringDALIcommand = from c in xmlDoc.Descendants("Configuration").Descendants("DALIcommand").Descendants("DALIcommand").Where(r => (int)r.Attribute("ID") == i)
                                                select new
                                                {
                                                    ButtonNumber = c.Element("Button").Value,
                                                    Address = c.Element("Address").Value,
                                                    Subaddress = c.Element("Subaddress").Value,
                                                    CommandX1 = c.Element("CommandX1").Value,
                                                    CommandX1Value = c.Element("CommandX1Value").Value,
                                                    CommandX2 = c.Element("CommandX2").Value,
                                                    CommandX2Value = c.Element("CommandX2Value").Value,
                                                    CommandY1 = c.Element("CommandY1").Value,
                                                    CommandY2 = c.Element("CommandY2").Value,
                                                    Nameofbutton = c.Element("Nameofbutton").Value,
                                                    Icon = c.Element("Icon").Value,
                                                    MasterConditions = c.Element("MasterConditions").Value
                                                };

                        foreach (var r in stringDALIcommand)
                        {
                            daliCommandVariableBox.FunctionNumber = i;
                            daliCommandVariableBox.ButtonNumber = Convert.ToInt32(r.ButtonNumber);
                            // The address and commands are matched by the first list entry whose
                            // name contains the saved text. The subaddress must match exactly. An
                            // address that is not found leaves null, and the subaddress lookup
                            // then throws.
                            daliCommandVariableBox.SelectedDalIaddressess = Dali.DalIaddressess.Where(x => x.DalIaddressName.Contains(r.Address)).FirstOrDefault();
                            // The subaddress is searched only within the chosen address.
                            daliCommandVariableBox.SelectedDalIsubaddress = daliCommandVariableBox.SelectedDalIaddressess.DalIsubaddress.Where(x => x.DalUsubaddressName.Equals(r.Subaddress)).FirstOrDefault();
                            // The first command whose name contains the saved text wins. An empty
                            // saved X command matches the first entry of Xsource, since every
                            // string contains the empty string.
                            daliCommandVariableBox.SelectCommandX1 = Dali.Xsource.Where(x => x.DalIcommandName.Contains(r.CommandX1)).FirstOrDefault();
                            daliCommandVariableBox.CommandX1Text = r.CommandX1Value;
                            daliCommandVariableBox.SelectCommandX2 = Dali.Xsource.Where(x => x.DalIcommandName.Contains(r.CommandX2)).FirstOrDefault();
                            daliCommandVariableBox.CommandX2Text = r.CommandX2Value;
                            // Empty Y commands are skipped and left null. The apply step then does
                            // not touch the button's current Y selection.
                            if (r.CommandY1 != "")
                                daliCommandVariableBox.SelectCommandY1 = Dali.Y1Source.Where(x => x.DalIcommandName.Contains(r.CommandY1)).FirstOrDefault();
                            if (r.CommandY2 != "")
                                daliCommandVariableBox.SelectCommandY2 = Dali.Y2Source.Where(x => x.DalIcommandName.Contains(r.CommandY2)).FirstOrDefault();
                            daliCommandVariableBox.DayRoutineIcon = r.Icon;
                            daliCommandVariableBox.DayRoutineValuebuttonname = r.Nameofbutton;
                            // Unlike examination light entries, DALI command entries have no
                            // fallback to "0, 0". The element and both parts must be present.
                            var bytesForDatagram = Regex.Split(r.MasterConditions, ",");
                            daliCommandVariableBox.Data0 = Convert.ToInt32(bytesForDatagram[0]);
                            daliCommandVariableBox.Data1 = Convert.ToInt32(bytesForDatagram[1]);
                        }
                        // Receives the last entry with this ID, built in the loop above.
                        DedicatedButtonDaliCommandFunction(daliCommandVariableBox, buttons);
                    }
                    if (xmlDoc.Descendants("Configuration").Descendants("EvvarixHCL").Descendants("EvvarixHCL").Where(r => (int)r.Attribute("ID") == i).Any())
                    {
                        // The times and values lists for both curves come straight from the file,
                        // without further checks here.
                        var lhclvariableBox = new EvvarixHclVariableBox();
                        var stringEvvarixHcl = from c in xmlDoc.Descendants("Configuration").Descendants("EvvarixHCL").Descendants("EvvarixHCL").Where(r => (int)r.Attribute("ID") == i)
                                                select new
                                                {
                                                    ButtonNumber = c.Element("Button").Value,
                                                    Nameofbutton = c.Element("Nameofbutton").Value,
                                                    Icon = c.Element("Icon").Value,
                                                    DataPointsBrithness = c.Elements("BrithnessPoints").Elements().Select(x => x.Value).ToList(),
                                                    DataPointsColor = c.Elements("ColorPoints").Elements().Select(x => x.Value).ToList()
                                                };

                        foreach (var r in stringEvvarixHcl)
                        {
                            lhclvariableBox.FunctionNumber = i;
                            // The button number must be 1 to 12 for the DedicatedButton call below
                            // to find its view model.
                            lhclvariableBox.ButtonNumber = Convert.ToInt32(r.ButtonNumber);
                            lhclvariableBox.DataPointsBrithness = r.DataPointsBrithness;
                            lhclvariableBox.DataPointsColor = r.DataPointsColor;
                            lhclvariableBox.EvvarixHclIcon = r.Icon;
                            lhclvariableBox.EvvarixHclValuebuttonname = r.Nameofbutton;
                        }
                        // Receives the last entry with this ID, built in the loop above.
                        DedicatedButtonEvvarixHclFunction(lhclvariableBox, buttons);
                    }
                }
            }
            catch (Exception)
            {
                var resourceManager = new ResourceManager("RECOVER.Languages.Language", Assembly.GetExecutingAssembly());

                // Title and message come from the language resources, in the culture
                // TranslationSource currently uses.
                var title = resourceManager.GetString("Error", TranslationSource.Instance.CurrentCulture);
                var message = resourceManager.GetString("ReadFromFileError", TranslationSource.Instance.CurrentCulture);

                // Goes through the dispatcher so the dialog is shown on the UI thread even when
                // loading runs elsewhere. No dialog appears when the main window is not a
                // MetroWindow.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    // The dialog is started without being awaited, so the method returns while it
                    // is still open.
                    if ((Application.Current.MainWindow is MetroWindow mainWindow))
                        DialogManager.ShowMessageAsync(mainWindow, title, message);
                });
            }
        }

        /// <summary>
        /// Writes the configuration as filepath + name + ".zalbedor". Returns false after showing the
        /// error dialog when anything fails. filepath must end with a separator.
        /// </summary>
        public bool SavetoXmlFile(string nameConfiguration, string filepath, ButtonCommandViewModel[] buttons, ButtonIlluminationViewModel illumination,
            ButtonGeneralSettingsViewModel general, EarthSeasonsSelectorViewModel ees, DALIcommandTWViewModel daliTw)
        {
            // The document is built fully in memory first, then per-button entries are appended,
            // and only after that is the old file deleted and the new one saved. Any exception
            // before the delete leaves the previous file as it was.
            try
            {
                var savePath = filepath;
                var saveFileName = nameConfiguration;
                var fileExtension = ".zalbedor";
                // For example, a folder path ending in a separator plus the name "ward" gives that
                // folder's "ward.zalbedor".
                var concatSavePath = savePath + saveFileName + fileExtension;

                // Caps the follow-up time before it is written. 251 to 261 becomes 250, and 262
                // and above becomes 275. For example, 255 is saved as 250 and 300 as 275. The
                // third check turns every value still above 250 into 275. It only sees values that
                // passed the first two lines, so it only adds the cases from 275 upward.
                if (general.LightTurnOffThresholdMinutes > 250 && general.LightTurnOffThresholdMinutes < 262) general.LightTurnOffThresholdMinutes = 250;
                else if (general.LightTurnOffThresholdMinutes >= 262 && general.LightTurnOffThresholdMinutes < 275) general.LightTurnOffThresholdMinutes = 275;
                // After the two lines above, 251 to 261 has already become 250, so only values of
                // 275 and up are changed here, and they stay 275.
                if (general.LightTurnOffThresholdMinutes > 250) general.LightTurnOffThresholdMinutes = 275;
                ees.FileLoading = true;

                // The whole document is built before any file is touched. A missing colour,
                // address or diagram node throws here and leaves the existing file in place.
                var xmlDoc = new XDocument(
                    new XDeclaration("1.0", "utf-8", "yes"),
                    new XElement("RECOVERconfiguration",
                        // Infos part
                        new XElement("Infos",
                            new XElement("ConfigurationName", nameConfiguration),
                            new XElement("DateSaved", DateTime.Now.ToString()),
                            new XElement("ProgramVersion", RecoverConfigurationInfos.ProgramVersion),
                            new XElement("FileVersion", RecoverConfigurationInfos.FileVersion)),
                        new XElement("GeneralSettings",
                            new XElement("ReadingLightOnMaximumValue", general.ReadingLightOnMaximumValue),
                            new XElement("ReadingLightOnMiddleValue", general.ReadingLightOnMiddleValue),
                            new XElement("ReadingLightFollowUpTime", general.LightTurnOffThresholdMinutes),
                            new XElement("NurseLightOnValue", general.NurseLightOnValue),
                            new XElement("PressTimeToActivateSecondFunctionLayer", general.PressTimeToActivateSecondFunctionLayer),
                            new XElement("RestartDayRoutineDaily", general.RestartDayRoutineBinding.ToString()),
                            new XElement("EnableDemonstrationModeAtNight", general.EnableDemonstrationModeAtNightBinding.ToString()),
                            new XElement("EnableCleaningMode", general.EnableCleaningModeBinding.ToString())
                        ),
                        // Button illumination settings part
                        new XElement("ButtonIllumination",
                            new XElement("ActiveDeviceDayColor", illumination.SelectedColorAD.ColorName),
                            new XElement("ActiveDeviceDayIntensity", illumination.IntensityAd),
                            new XElement("ActiveDeviceNightColor", illumination.SelectedColorAN.ColorName),
                            new XElement("ActiveDeviceNightIntensity", illumination.IntensityAn),
                            new XElement("InactiveDeviceDayColor", illumination.SelectedColorID.ColorName),
                            new XElement("InactiveDeviceDayIntensity", illumination.IntensityId),
                            new XElement("InactiveDeviceNightColor", illumination.SelectedColorIN.ColorName),
                            new XElement("InactiveDeviceNightIntesity", illumination.IntensityIn),
                            new XElement("SensorDependedThreshold", illumination.DayNightThreshold),
                            new XElement("ThresholdStartDayPeriod", illumination.TimeDateHoursStartPeriod + ":" + illumination.TimeDateMinutesStartPeriod),
                            new XElement("ThresholdEndDayPeriod", illumination.TimeDateHoursEndPeriod + ":" + illumination.TimeDateMinutesEndPeriod)

                        ),
                         // Configuration part
                        new XElement("Configuration",
                            new XElement("ExaminationLight"),
                            new XElement("DayRoutine"),
                            new XElement("DALIcommand"),
                            new XElement("EvvarixHCL")),
                            new XElement("EarthSeasonsSelector",
                            new XElement("EnableEarthSeasonsSelectorMode", ees.EarthSeasonsEnabled),
                            new XElement("Date1", ees.UCData.DiagramNodes[1].AngleDate.ToString()),
                            new XElement("Date2", ees.UCData.DiagramNodes[2].AngleDate.ToString()),
                            new XElement("Date3", ees.UCData.DiagramNodes[3].AngleDate.ToString()),
                            new XElement("Date4", ees.UCData.DiagramNodes[4].AngleDate.ToString()),
                            new XElement("Date5", ees.UCData.DiagramNodes[5].AngleDate.ToString()),
                            new XElement("Date6", ees.UCData.DiagramNodes[6].AngleDate.ToString()),
                            new XElement("DST", Convert.ToInt32(ees.AutomaticDateEnabled).ToString()),
                            new XElement("Country", ees.SelectedCoutry),
                            new XElement("City", ees.SelectedCity),
                            new XElement("Latitude", ees.LatitudeCoordinate),
                            new XElement("Longitude", ees.LongitudeCoordinate)
                        ),
                        new XElement("ExpertModeTunableWhite",
                            new XElement("EnableExpertModeTunableWhite", daliTw.DaliTWEnabled),
                            new XElement("Point1Yvalue", daliTw.UCData.DiagramNodes[0].Y),
                            new XElement("Point2Yvalue", daliTw.UCData.DiagramNodes[1].Y),
                            new XElement("Point3Yvalue", daliTw.UCData.DiagramNodes[2].Y),
                            new XElement("Point4Yvalue", daliTw.UCData.DiagramNodes[3].Y),
                            new XElement("Point5Yvalue", daliTw.UCData.DiagramNodes[4].Y),
                            new XElement("Point6Yvalue", daliTw.UCData.DiagramNodes[5].Y),
                            new XElement("Point7Yvalue", daliTw.UCData.DiagramNodes[6].Y),
                            new XElement("Point8Yvalue", daliTw.UCData.DiagramNodes[7].Y),
                            new XElement("Point9Yvalue", daliTw.UCData.DiagramNodes[8].Y),
                            new XElement("Point10Yvalue", daliTw.UCData.DiagramNodes[9].Y),
                            new XElement("Point11Yvalue", daliTw.UCData.DiagramNodes[10].Y),
                            new XElement("Point12Yvalue", daliTw.UCData.DiagramNodes[11].Y),
                            new XElement("Point13Yvalue", daliTw.UCData.DiagramNodes[12].Y),
                            new XElement("Point14Yvalue", daliTw.UCData.DiagramNodes[13].Y),
                            new XElement("Point15Yvalue", daliTw.UCData.DiagramNodes[14].Y),
                            new XElement("Point16Yvalue", daliTw.UCData.DiagramNodes[15].Y),
                            new XElement("Point17Yvalue", daliTw.UCData.DiagramNodes[16].Y),
                            new XElement("Point18Yvalue", daliTw.UCData.DiagramNodes[17].Y),
                            new XElement("Point19Yvalue", daliTw.UCData.DiagramNodes[18].Y),
                            new XElement("Point20Yvalue", daliTw.UCData.DiagramNodes[19].Y),
                            new XElement("Point21Yvalue", daliTw.UCData.DiagramNodes[20].Y),
                            new XElement("Point22Yvalue", daliTw.UCData.DiagramNodes[21].Y),
                            new XElement("Point23Yvalue", daliTw.UCData.DiagramNodes[22].Y),
                            new XElement("Point24Yvalue", daliTw.UCData.DiagramNodes[23].Y),
                            new XElement("Point25Yvalue", daliTw.UCData.DiagramNodes[24].Y),
                            new XElement("Point26Yvalue", daliTw.UCData.DiagramNodes[25].Y),
                            new XElement("Point27Yvalue", daliTw.UCData.DiagramNodes[26].Y),
                            new XElement("Point28Yvalue", daliTw.UCData.DiagramNodes[27].Y),
                            new XElement("Point29Yvalue", daliTw.UCData.DiagramNodes[28].Y),
                            new XElement("Point30Yvalue", daliTw.UCData.DiagramNodes[29].Y),
                            new XElement("Point31Yvalue", daliTw.UCData.DiagramNodes[30].Y),
                            new XElement("Point32Yvalue", daliTw.UCData.DiagramNodes[31].Y),
                            new XElement("Point33Yvalue", daliTw.UCData.DiagramNodes[32].Y),
                            new XElement("Point34Yvalue", daliTw.UCData.DiagramNodes[33].Y),
                            new XElement("Point35Yvalue", daliTw.UCData.DiagramNodes[34].Y),
                            new XElement("Point36Yvalue", daliTw.UCData.DiagramNodes[35].Y),
                            new XElement("AddressWW", daliTw.SelectedDaliWW.DalIsubaddressValue),
                            new XElement("AddressCW", daliTw.SelectedDaliCW.DalIsubaddressValue)
                        )
                    )
                );

                // One running counter per function kind supplies that kind's ID attribute,
                // starting at 1.
                var exampleLightBtnCount = 0;
                // Each counter starts at zero and is incremented before use, so the first entry of
                // each kind gets ID 1. The load loops IDs from 1 to 12.
                var dayRouteBtnCount = 0;
                var dalicommandBtnCount = 0;
                var evvarixHclBtnCount = 0;
                // Marks which ExaminationLightSelectedItem values an earlier button in this save
                // already uses.
                var masterContBool = new bool[7];

                // Walks exactly twelve buttons, so the array must hold at least twelve. Buttons
                // without a SelectUserControl are left out of the file.
                for (var j = 0; j < 12; j++)
                {
                    if (buttons[j].SelectUserControl != null)
                    {
                        if (buttons[j].SelectUserControl.AvailableCommand == AvailableCommands.ExaminationLight)
                        {
                            exampleLightBtnCount++;
                            // An empty icon path gives an empty Icon element instead of failing in
                            // Path.GetFileNameWithoutExtension.
                            if (buttons[j].IconPath == null) buttons[j].IconPath = "";
                            // BitArray.CopyTo into a byte array puts element k into bit k mod 8 of
                            // byte k / 8. Flags 0 to 7 become the first byte and flags 8 to 15 the
                            // second. For example, flags set at 0, 2 and 9 give 5 and 2.
                            var bit = buttons[j].ExaminationLight.CombiningCommandsButtonEx;
                            var bytes = new byte[2];
                            new BitArray(bit).CopyTo(bytes, 0);
                            var bit1 = bytes[0];
                            var bit2 = bytes[1];

                            var xMLExample = buttons[j].ExaminationLight.ExaminationLightSelectedItem;
                            // Each examination light index may belong to only one button. A second
                            // button on the same index throws here, so the save fails with the
                            // error dialog. The old file is deleted only further down, so it stays
                            // untouched. The flag array has seven slots, so the selected item must
                            // be in 0..6.
                            if (masterContBool[xMLExample] == true) throw new Exception("Examination light already assigned");
                            // Marked only after the check above, so the first button with a given
                            // index succeeds.
                            masterContBool[buttons[j].ExaminationLight.ExaminationLightSelectedItem] = true;

                            // MasterConditions is written as three text nodes, for example "5, 2",
                            // which the load splits at the comma. Only the bare icon name is
                            // stored: Path.Combine with a single argument returns it unchanged.
                            xmlDoc.Element("RECOVERconfiguration").Element("Configuration").Element("ExaminationLight").Add(new XElement("ExaminationLight",
                                new XAttribute("ID", exampleLightBtnCount),
                                new XElement("Button", buttons[j].ButtonNumber.ToString()),
                                new XElement("Light", buttons[j].ExaminationLight.ExaminationLightSelectedItem),
                                new XElement("ExaminationLightValue", buttons[j].ExaminationLight.ExaminationLightSliderValue),
                                new XElement("Nameofbutton", buttons[j].ButtonName),
                                new XElement("Icon", Path.Combine(Path.GetFileNameWithoutExtension(buttons[j].IconPath))),
                                new XElement("MasterConditions", bit1.ToString(), ", ", bit2.ToString()))
                            );
                        }

                        if (buttons[j].SelectUserControl.AvailableCommand == AvailableCommands.DaliCommand)
                        {
                            dalicommandBtnCount++;
                            if (buttons[j].IconPath == null) buttons[j].IconPath = "";
                            // Unset commands are saved as empty text. On load, an empty Y command
                            // is skipped.
                            var xMlcommandX1 = buttons[j].DALIcommand.SelectCommandX1 == null ? "" : buttons[j].DALIcommand.SelectCommandX1.DalIcommandName;
                            // Same null handling as X1, so an unset X2 is saved as empty text.
                            var xMlcommandX2 = buttons[j].DALIcommand.SelectCommandX2 == null ? "" : buttons[j].DALIcommand.SelectCommandX2.DalIcommandName;
                            var xMlcommandY1 = buttons[j].DALIcommand.SelectCommandY1 == null ? "" : buttons[j].DALIcommand.SelectCommandY1.DalIcommandName;
                            var xMlcommandY2 = buttons[j].DALIcommand.SelectCommandY2 == null ? "" : buttons[j].DALIcommand.SelectCommandY2.DalIcommandName;

                            // Packed into two bytes the same way as the examination light flags.
                            var c = buttons[j].DALIcommand.CombiningCommandsButton;
                            var bytes = new byte[2];
                            new BitArray(c).CopyTo(bytes, 0);
                            var bit1 = bytes[0];
                            var bit2 = bytes[1];

                            // SelectedDalIaddressess and SelectedDalIsubaddress must be set. A
                            // null one throws while this entry is built, and the save fails with
                            // the error dialog.
                            xmlDoc.Element("RECOVERconfiguration").Element("Configuration").Element("DALIcommand").Add(new XElement("DALIcommand",
                                new XAttribute("ID", dalicommandBtnCount),
                                new XElement("Button", buttons[j].ButtonNumber.ToString()),
                                new XElement("Address", buttons[j].DALIcommand.SelectedDalIaddressess.DalIaddressName),
                                new XElement("Subaddress", buttons[j].DALIcommand.SelectedDalIsubaddress.DalUsubaddressName),
                                new XElement("CommandX1", xMlcommandX1),
                                new XElement("CommandX1Value", buttons[j].DALIcommand.CommandX1Text),
                                new XElement("CommandX2", xMlcommandX2),
                                new XElement("CommandX2Value", buttons[j].DALIcommand.CommandX2Text),
                                new XElement("CommandY1", xMlcommandY1),
                                new XElement("CommandY2", xMlcommandY2),
                                new XElement("Nameofbutton", buttons[j].ButtonName),
                                new XElement("Icon", Path.Combine(Path.GetFileNameWithoutExtension(buttons[j].IconPath))),
                                new XElement("MasterConditions", bit1.ToString(), ", ", bit2.ToString()))
                             );
                        }

                        if (buttons[j].SelectUserControl.AvailableCommand == AvailableCommands.DayRoutine)
                        {
                            dayRouteBtnCount++;
                            // A null icon path is replaced before the icon name is taken, as in
                            // the other kinds.
                            if (buttons[j].IconPath == null) buttons[j].IconPath = "";
                            // The Mode element records which editor was active. The load uses it
                            // to pick the same branch and row layout.
                            if (!buttons[j].DayRoutine.DynamicSettingsIsChecked) xmlDoc.Element("RECOVERconfiguration").Element("Configuration").Element("DayRoutine").Add(new XElement("DayRoutine",
                                new XAttribute("ID", dayRouteBtnCount),
                                new XElement("Mode", buttons[j].DayRoutine.DynamicSettingsIsChecked.ToString()),
                                new XElement("Button", buttons[j].ButtonNumber.ToString()),
                                new XElement("LightSensorDependence", buttons[j].DayRoutine.Df.LightSensorDependence.ToString()),
                                new XElement("DayRoutinePoints", GetArraySequenceDayRoutineDf(buttons, j)),
                                new XElement("Nameofbutton", buttons[j].ButtonName),
                                new XElement("Icon", Path.Combine(Path.GetFileNameWithoutExtension(buttons[j].IconPath))))
                           );
                            else xmlDoc.Element("RECOVERconfiguration").Element("Configuration").Element("DayRoutine").Add(new XElement("DayRoutine",
                                new XAttribute("ID", dayRouteBtnCount),
                                new XElement("Mode", buttons[j].DayRoutine.DynamicSettingsIsChecked.ToString()),
                                new XElement("Button", buttons[j].ButtonNumber.ToString()),
                                new XElement("LightSensorDependence", buttons[j].DayRoutine.Dn.LightSensorDependence.ToString()),
                                new XElement("DayRoutinePoints", GetArraySequenceDayRoutineDn(buttons, j)),
                                new XElement("Nameofbutton", buttons[j].ButtonName),
                                new XElement("Icon", Path.Combine(Path.GetFileNameWithoutExtension(buttons[j].IconPath))))
                            );
                        }

                        if (buttons[j].SelectUserControl.AvailableCommand == AvailableCommands.EvvarixHcl)
                        {
                            evvarixHclBtnCount++;
                            if (buttons[j].IconPath == null) buttons[j].IconPath = "";
                            // Both curve element lists are filled by the generators while this
                            // element is built, each yielding Time0 then Value1.
                            xmlDoc.Element("RECOVERconfiguration").Element("Configuration").Element("EvvarixHCL").Add(new XElement("EvvarixHCL",
                                new XAttribute("ID", evvarixHclBtnCount),
                                new XElement("Button", buttons[j].ButtonNumber.ToString()),
                                new XElement("BrithnessPoints", GetArraySequenceDiagramEvvarixHclBrithness(buttons, j)),
                                new XElement("ColorPoints", GetArraySequenceDiagramEvvarixHclColor(buttons, j)),
                                new XElement("Nameofbutton", buttons[j].ButtonName),
                                new XElement("Icon", Path.Combine(Path.GetFileNameWithoutExtension(buttons[j].IconPath))))
                            );
                        }
                    }
                }
                // delete old configuration
                if (File.Exists(concatSavePath))
                {
                    File.Delete(concatSavePath);
                    while (File.Exists(concatSavePath)) { }
                }

                // Reached only when the whole document was built and every button entry added.
                xmlDoc.Save(concatSavePath);
                return true;
            }
            catch (Exception)
            {
                var resourceManager = new ResourceManager("RECOVER.Languages.Language", Assembly.GetExecutingAssembly());

                var title = resourceManager.GetString("Error", TranslationSource.Instance.CurrentCulture);
                var message = resourceManager.GetString("SaveToFileError", TranslationSource.Instance.CurrentCulture);

                Application.Current.Dispatcher.Invoke(() =>
                {
                    // Unlike the read error, the dialog goes to whichever MetroWindow is active.
                    // With none active, no dialog appears, and false is still returned.
                    var activeWindow = (Application.Current.Windows.OfType<MetroWindow>()).FirstOrDefault(x => x.IsActive);
                    if (activeWindow != null)
                        DialogManager.ShowMessageAsync(activeWindow, title, message);
                });

                return false;
            }
        }

        #endregion
        /// <summary>
        /// Produces Time0 with the node X values and Value1 with the node Y values, each joined by
        /// "; ". The load reads these by position, not by element name. The items are built as
        /// XElement enumerates them, and the shared fields are reset before each use.
        /// </summary>
        public IEnumerable<XElement> GetArraySequenceDiagramEvvarixHclBrithness(ButtonCommandViewModel[] demo, int i)
        {
            // Cleared first, because the field still holds the last row from any earlier generator
            // call.
            _time0 = "";
            for (var p = 0; p < demo[i].EvvarixHcl.EvvarixBrithness.DiagramNodes.Count; p++)
            {
                // Items are joined with "; ". The load splits on ';' alone, so each item after the
                // first keeps a leading space, which the number conversion accepts.
                _time0 += demo[i].EvvarixHcl.EvvarixBrithness.DiagramNodes[p].Xmeaning;
                // No separator after the last item, so three nodes give "a; b; c".
                if (p != demo[i].EvvarixHcl.EvvarixBrithness.DiagramNodes.Count - 1)
                {
                    _time0 += "; ";
                }
            }
            // DedicatedButtonEvvarixHclFunction treats entry 0 as the times and entry 1 as the
            // values.
            yield return new XElement("Time" + 0, _time0);
            _value0 = "";
            for (var p = 0; p < demo[i].EvvarixHcl.EvvarixBrithness.DiagramNodes.Count; p++)
            {
                _value0 += demo[i].EvvarixHcl.EvvarixBrithness.DiagramNodes[p].Ymeaning;
                if (p != demo[i].EvvarixHcl.EvvarixBrithness.DiagramNodes.Count - 1)
                {
                    _value0 += "; ";
                }
            }
            yield return new XElement("Value" + 1, _value0);
        }
        /// <summary>
        /// Same layout as the brightness generator, over the EvvarixColor16K nodes. The loader
        /// converts each value through 16000 minus the value.
        /// </summary>
        public IEnumerable<XElement> GetArraySequenceDiagramEvvarixHclColor(ButtonCommandViewModel[] demo, int i)
        {
            _time0 = "";
            for (var p = 0; p < demo[i].EvvarixHcl.EvvarixColor16K.DiagramNodes.Count; p++)
            {
                _time0 += demo[i].EvvarixHcl.EvvarixColor16K.DiagramNodes[p].Xmeaning;
                if (p != demo[i].EvvarixHcl.EvvarixColor16K.DiagramNodes.Count - 1)
                {
                    _time0 += "; ";
                }
            }
            // Entry 0 of ColorPoints, read back as the times of the colour curve.
            yield return new XElement("Time" + 0, _time0);
            _value0 = "";
            for (var p = 0; p < demo[i].EvvarixHcl.EvvarixColor16K.DiagramNodes.Count; p++)
            {
                _value0 += demo[i].EvvarixHcl.EvvarixColor16K.DiagramNodes[p].Ymeaning;
                if (p != demo[i].EvvarixHcl.EvvarixColor16K.DiagramNodes.Count - 1)
                {
                    _value0 += "; ";
                }
            }
            // Entry 1 of ColorPoints, read back as the values of the colour curve.
            yield return new XElement("Value" + 1, _value0);
        }
        /// <summary>
        /// Static routine layout: Row0 is times, Row1 is values, and Row2 to Row5 are the four
        /// slider values. The load reads entries 2 to 5 as the sliders in this order.
        /// </summary>
        public IEnumerable<XElement> GetArraySequenceDayRoutineDf(ButtonCommandViewModel[] demo, int i)
        {
            // Built from the static editor's single curve.
            _time0 = "";
            for (var p = 0; p < demo[i].DayRoutine.Df.UCData.DiagramNodes.Count; p++)
            {
                _time0 += demo[i].DayRoutine.Df.UCData.DiagramNodes[p].Xmeaning;
                if (p != demo[i].DayRoutine.Df.UCData.DiagramNodes.Count - 1)
                {
                    _time0 += "; ";
                }
            }
            // Entry 0, the times, which the static branch of the load splits at ';' and then at
            // ':'.
            yield return new XElement("Row" + 0, _time0);
            _value0 = "";
            for (var p = 0; p < demo[i].DayRoutine.Df.UCData.DiagramNodes.Count; p++)
            {
                _value0 += demo[i].DayRoutine.Df.UCData.DiagramNodes[p].Ymeaning;
                if (p != demo[i].DayRoutine.Df.UCData.DiagramNodes.Count - 1)
                {
                    _value0 += "; ";
                }
            }
            // Entry 1, the values, read by the same index as the times.
            yield return new XElement("Row" + 1, _value0);
            // Slider doubles are written by XElement in invariant form, and the load reads them
            // back with GlobalMethods.Str2Doub.
            yield return new XElement("Row" + 2, demo[i].DayRoutine.Df.FirstSliderValue);
            yield return new XElement("Row" + 3, demo[i].DayRoutine.Df.SecondSliderValue);
            yield return new XElement("Row" + 4, demo[i].DayRoutine.Df.ThirdSliderValue);
            yield return new XElement("Row" + 5, demo[i].DayRoutine.Df.FourKSliderValue);
        }
        /// <summary>
        /// Dynamic routine layout: Row(2k) is the times of curve k and Row(2k+1) its values, for
        /// curves 0 to 4, which gives ten rows. The load splits them back into even and odd
        /// entries.
        /// </summary>
        public IEnumerable<XElement> GetArraySequenceDayRoutineDn(ButtonCommandViewModel[] demo, int i)
        {
            // Reads UCData[0] to UCData[4], so Dn must hold at least five curves.
            _time0 = "";
            for (var p = 0; p < demo[i].DayRoutine.Dn.UCData[0].DiagramNodes.Count; p++)
            {
                _time0 += demo[i].DayRoutine.Dn.UCData[0].DiagramNodes[p].Xmeaning;
                if (p != demo[i].DayRoutine.Dn.UCData[0].DiagramNodes.Count - 1)
                {
                    _time0 += "; ";
                }
            }
            // Even rows go to the times buffer on load.
            yield return new XElement("Row" + 0, _time0);
            _value0 = "";
            for (var p = 0; p < demo[i].DayRoutine.Dn.UCData[0].DiagramNodes.Count; p++)
            {
                _value0 += demo[i].DayRoutine.Dn.UCData[0].DiagramNodes[p].Ymeaning;
                if (p != demo[i].DayRoutine.Dn.UCData[0].DiagramNodes.Count - 1)
                {
                    _value0 += "; ";
                }
            }
            // Odd rows go to the values buffer on load.
            yield return new XElement("Row" + 1, _value0);

            // Curve 1, with its own pair of scratch fields. The same two loops repeat for curves 2
            // to 4, and curve k yields Row(2k) and Row(2k + 1).
            _time1 = "";
            for (var p = 0; p < demo[i].DayRoutine.Dn.UCData[1].DiagramNodes.Count; p++)
            {
                _time1 += demo[i].DayRoutine.Dn.UCData[1].DiagramNodes[p].Xmeaning;
                if (p != demo[i].DayRoutine.Dn.UCData[1].DiagramNodes.Count - 1)
                {
                    _time1 += "; ";
                }
            }
            yield return new XElement("Row" + 2, _time1);
            _value1 = "";
            for (var p = 0; p < demo[i].DayRoutine.Dn.UCData[1].DiagramNodes.Count; p++)
            {
                _value1 += demo[i].DayRoutine.Dn.UCData[1].DiagramNodes[p].Ymeaning;
                if (p != demo[i].DayRoutine.Dn.UCData[1].DiagramNodes.Count - 1)
                {
                    _value1 += "; ";
                }
            }
            yield return new XElement("Row" + 3, _value1);

            _time2 = "";
            for (var p = 0; p < demo[i].DayRoutine.Dn.UCData[2].DiagramNodes.Count; p++)
            {
                _time2 += demo[i].DayRoutine.Dn.UCData[2].DiagramNodes[p].Xmeaning;
                if (p != demo[i].DayRoutine.Dn.UCData[2].DiagramNodes.Count - 1)
                {
                    _time2 += "; ";
                }
            }
            yield return new XElement("Row" + 4, _time2);
            _value2 = "";
            for (var p = 0; p < demo[i].DayRoutine.Dn.UCData[2].DiagramNodes.Count; p++)
            {
                _value2 += demo[i].DayRoutine.Dn.UCData[2].DiagramNodes[p].Ymeaning;
                if (p != demo[i].DayRoutine.Dn.UCData[2].DiagramNodes.Count - 1)
                {
                    _value2 += "; ";
                }
            }
            yield return new XElement("Row" + 5, _value2);

            _time3 = "";
            for (var p = 0; p < demo[i].DayRoutine.Dn.UCData[3].DiagramNodes.Count; p++)
            {
                _time3 += demo[i].DayRoutine.Dn.UCData[3].DiagramNodes[p].Xmeaning;
                if (p != demo[i].DayRoutine.Dn.UCData[3].DiagramNodes.Count - 1)
                {
                    _time3 += "; ";
                }
            }
            yield return new XElement("Row" + 6, _time3);
            _value3 = "";
            for (var p = 0; p < demo[i].DayRoutine.Dn.UCData[3].DiagramNodes.Count; p++)
            {
                _value3 += demo[i].DayRoutine.Dn.UCData[3].DiagramNodes[p].Ymeaning;
                if (p != demo[i].DayRoutine.Dn.UCData[3].DiagramNodes.Count - 1)
                {
                    _value3 += "; ";
                }
            }
            yield return new XElement("Row" + 7, _value3);

            _time4 = "";
            for (var p = 0; p < demo[i].DayRoutine.Dn.UCData[4].DiagramNodes.Count; p++)
            {
                _time4 += demo[i].DayRoutine.Dn.UCData[4].DiagramNodes[p].Xmeaning;
                if (p != demo[i].DayRoutine.Dn.UCData[4].DiagramNodes.Count - 1)
                {
                    _time4 += "; ";
                }
            }
            yield return new XElement("Row" + 8, _time4);
            _value4 = "";
            for (var p = 0; p < demo[i].DayRoutine.Dn.UCData[4].DiagramNodes.Count; p++)
            {
                _value4 += demo[i].DayRoutine.Dn.UCData[4].DiagramNodes[p].Ymeaning;
                if (p != demo[i].DayRoutine.Dn.UCData[4].DiagramNodes.Count - 1)
                {
                    _value4 += "; ";
                }
            }
            // Row9 is the last row, so a dynamic entry always has exactly ten children, which fits
            // the five-slot buffers in the load.
            yield return new XElement("Row" + 9, _value4);
        }
    }
}
