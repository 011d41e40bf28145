/*
 * Sets up a brightness-over-time diagram with two curves for a tunable-white DALI command and lets
 * the user pick two different DALI targets for them. The constructor loads localized button text
 * and preselects the last two entries of the shared DALI address list. It then configures the
 * DrViewModel diagram and seeds level 0 from GlobalList.DaliTWCurve1800K and level 1 from
 * DaliTWCurve4000K. The reset command later rewrites only the Y of the nodes that already exist,
 * using those same lists. The WW and CW setters call EnsureGroupSeparation, which stops both
 * selections from pointing at the same entry.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Input;
using RECOVER.Models;
using System.Reflection;
using System.Resources;
using RECOVER.Infrastructure;

namespace RECOVER.ViewModels.ConfigurationWindowContent
{
    public class DALIcommandTWViewModel : ViewModelBase, IPageViewModel, IPageViewModel2, IPageViewModel3
    {
        #region Fields
        /// <summary>
        /// Pixel size of the diagram area, used both to size UCData and to scale times and values
        /// into node coordinates.
        /// </summary>
        private const int AreaWidth = 1200;
        private const int AreaHeight = 140;
        private Dali.DalIsubaddresses _selectedDaliWW;
        private Dali.DalIsubaddresses _selectedDaliCW;
        private bool _daliTWEnabled;
        #endregion Fields

        /// <summary>
        /// Public property for Day Routine
        /// </summary>
        public DayRoutine.DrViewModel UCData { get; set; }
        int _curve = 0;
        /// <summary>
        /// Setting Curve also sets UCData.NewNodeDiagramLevel when UCData exists; an equal value
        /// returns early without notifying or forwarding.
        /// </summary>
        public int Curve
        {
            get { return _curve; }
            set
            {
                if (_curve == value) return;
                _curve = value;
                NotifyPropertyChanged("Curve");
                if (UCData != null)
                {
                    UCData.NewNodeDiagramLevel = Curve;
                }
            }
        }

        public string ButtonName { get; set; }
        public string ToolTipText { get; set; }
        public string IconPath { get; set; }

        public ICommand btnSetToDefault { get; set; }

        public DALIcommandTWViewModel()
        {
            this.btnSetToDefault = new RelayCommand(param => this.DefaultState());

            // Both strings are read once, in the culture current at construction; a later language
            // switch does not update ButtonName or ToolTipText.
            ResourceManager rm = new ResourceManager("RECOVER.Languages.Language", Assembly.GetExecutingAssembly());
            string tooltipString = rm.GetString("DaliCommandTW", TranslationSource.Instance.CurrentCulture);
            string buttonNameString = rm.GetString("DaliCommandTWButton", TranslationSource.Instance.CurrentCulture);
            ButtonName = buttonNameString;
            ToolTipText = tooltipString;

            // The shared list must hold at least two entries, or indexing Count - 2 throws
            // ArgumentOutOfRangeException.
            this.DalIaddressess = Dali.DaliDAPCAddressessCollected;
            // While SelectedDaliCW is still null, the WW setter's separation check finds the two
            // selections different and returns. The CW assignment then selects the last entry.
            this.SelectedDaliWW = Dali.DaliDAPCAddressessCollected[Dali.DaliDAPCAddressessCollected.Count - 2];
            this.SelectedDaliCW = Dali.DaliDAPCAddressessCollected[Dali.DaliDAPCAddressessCollected.Count - 1];

            // With WW on the second-to-last entry and CW on the last, this call returns at once
            // unless those two entries compare equal.
            EnsureGroupSeparation(false);

            UCData = new DayRoutine.DrViewModel();
            UCData.ChangeYAxisData(DayRoutine.TypeOfYData.Brightness);
            UCData.XLabelText = "Time";
            UCData.YLabelText = "Brightness (%)";
            UCData.EndsPointsAreDisabled = false;
            UCData.AreaWidth = AreaWidth;
            UCData.AreaHeight = AreaHeight;
            UCData.Init(DayRoutine.TypeOfYData.Brightness);
            UCData.ColorTopOffset = 1.0;
            UCData.ColorTopMidOffset = 0.66;
            UCData.ColorBotMidOffset = 0.33;
            UCData.ColorBotOffset = 0.0;
            UCData.ColorTop = Color.FromRgb(255, 255, 255);
            UCData.ColorTopMid = Color.FromRgb(255, 255, 255);
            UCData.ColorBotMid = Color.FromRgb(160, 160, 160);
            UCData.ColorBottom = Color.FromRgb(160, 160, 160);
            UCData.WallpaperOpacity = 0.2;
            
            #region [3.2.2]
            // More than one diagram level is enabled before any nodes are added, because
            // DefaultConfiguration places nodes on levels 0 and 1.
            UCData.MultiDiagramLevels = true;
            #endregion

            UCData.LoadRandom = false;

            UCData.ChangeYAxisData(DayRoutine.TypeOfYData.Brightness);

            // No new points, and only vertical moves, so each node keeps the time it was loaded
            // with. DefaultState matches nodes to list entries by count and order on that basis.
            UCData.AllowNewPoints = false;
            UCData.MovingInXdirection = false;
            UCData.MovingInYdirection = true;
            UCData.MaxNumberOfPoints = 60;
            // Must run after Init and the axis setup, since it reads XaxisMaxValue and
            // YaxisMaxValue to scale the nodes.
            DefaultConfiguration();
        }

        #region [3.2.2]
        /// <summary>
        /// Walks all diagram nodes in their current order with one counter per level. The i-th
        /// level-0 node gets the i-th 1800K value, and the j-th level-1 node gets the j-th 4000K
        /// value; X is left unchanged. Each level must hold no more nodes than its list has
        /// entries.
        /// </summary>
        private void DefaultState()
        {
            int i = 0;
            int j = 0;
            List<GlobalList.NodesPositions> _DaliTWCurve1800K = new List<GlobalList.NodesPositions>();
            _DaliTWCurve1800K = GlobalList.DaliTWCurve1800K;
            List<GlobalList.NodesPositions> _DaliTWCurve4000K = new List<GlobalList.NodesPositions>();
            _DaliTWCurve4000K = GlobalList.DaliTWCurve4000K;
            for (int u = 0; u < UCData.DiagramNodes.Count; u++)
            {
                if (UCData.DiagramNodes[u].DiagramLevel == 0)
                {
                    // Y scales the stored value into the area height. A value equal to half of
                    // YaxisMaxValue, for example, gives 140 / 2 = 70.
                    UCData.DiagramNodes[u].Y = (GlobalList.DaliTWCurve1800K[i].Value * AreaHeight / UCData.YaxisMaxValue);
                    i++;
                }
                if (UCData.DiagramNodes[u].DiagramLevel == 1)
                {
                    UCData.DiagramNodes[u].Y = (GlobalList.DaliTWCurve4000K[j].Value * AreaHeight / UCData.YaxisMaxValue);
                    j++;
                }
            }
        }
        #region DALIgamma
        public List<Dali.DalIsubaddresses> DalIaddressess { get; set; }

        /// <summary>
        /// Both selection setters notify and run the separation check on every assignment, even
        /// when the value is unchanged.
        /// </summary>
        public Dali.DalIsubaddresses SelectedDaliWW
        {
            get { return _selectedDaliWW; }
            set
            {
                _selectedDaliWW = value;
                NotifyPropertyChanged("SelectedDaliWW");
                EnsureGroupSeparation(isCWSource: false);
            }
        }
        public Dali.DalIsubaddresses SelectedDaliCW
        {
            get { return _selectedDaliCW; }
            set
            {
                _selectedDaliCW = value;
                NotifyPropertyChanged("SelectedDaliCW");
                EnsureGroupSeparation(isCWSource: true);
            }
        }

        public bool DaliTWEnabled
        {
            get { return _daliTWEnabled; }
            set
            {
                _daliTWEnabled = value;
                NotifyPropertyChanged("DaliTWEnabled");
            }
        }
        #endregion DALIgamma
        /// <summary>
        /// Acts only when both selections are equal. It then moves the selection that was not just
        /// changed. If the chosen entry is the second-to-last one, the other selection goes to the
        /// last entry; otherwise it goes to the second-to-last. Example with 10 entries: picking CW
        /// equal to WW at index 5 moves WW to index 8, and picking CW equal to WW at index 8 moves
        /// WW to index 9. The nested setter call runs this method again, but the selections now
        /// differ, so it returns.
        /// </summary>
        private void EnsureGroupSeparation(bool isCWSource)
        {
            if (SelectedDaliCW != SelectedDaliWW) return;

            if (isCWSource)
            {
                if (SelectedDaliCW == Dali.DaliDAPCAddressessCollected[Dali.DaliDAPCAddressessCollected.Count - 2])
                {
                    SelectedDaliWW = Dali.DaliDAPCAddressessCollected[Dali.DaliDAPCAddressessCollected.Count - 1];
                }
                else
                {
                    SelectedDaliWW = Dali.DaliDAPCAddressessCollected[Dali.DaliDAPCAddressessCollected.Count - 2];
                }
            }
            else
            {
                if (SelectedDaliWW == Dali.DaliDAPCAddressessCollected[Dali.DaliDAPCAddressessCollected.Count - 2])
                {
                    SelectedDaliCW = Dali.DaliDAPCAddressessCollected[Dali.DaliDAPCAddressessCollected.Count - 1];
                }
                else
                {
                    SelectedDaliCW = Dali.DaliDAPCAddressessCollected[Dali.DaliDAPCAddressessCollected.Count - 2];
                }
            }
        }
        /// <summary>
        /// Converts each list entry's Hour and Minutes to minutes since midnight and scales that by
        /// AreaWidth / XaxisMaxValue. For example, 6:30 is 390 minutes, and with an XaxisMaxValue
        /// of 1440 the node lands at X = 390 * 1200 / 1440 = 325. Y is scaled as in DefaultState.
        /// Node names restart at Node1 for each level.
        /// </summary>
        private void DefaultConfiguration()
        {
            List<GlobalList.NodesPositions> _DaliTWCurve1800K = new List<GlobalList.NodesPositions>();
            _DaliTWCurve1800K = GlobalList.DaliTWCurve1800K;
            List<GlobalList.NodesPositions> _DaliTWCurve4000K = new List<GlobalList.NodesPositions>();
            _DaliTWCurve4000K = GlobalList.DaliTWCurve4000K;
            for (int i = 0; i < _DaliTWCurve1800K.Count; i++)
            {
                double timeInMinutes = (_DaliTWCurve1800K[i].Hour * 60) + _DaliTWCurve1800K[i].Minutes;
                double xValue = timeInMinutes * AreaWidth / UCData.XaxisMaxValue;
                double yValue = (_DaliTWCurve1800K[i].Value * AreaHeight / UCData.YaxisMaxValue);
                string nodeName = "Node" + (i + 1).ToString();
                UCData.AddStandardNodeLevels(xValue, yValue, nodeName, isNew: true, IsDiagramStatic: false, 0);
            }
            for (int i = 0; i < _DaliTWCurve4000K.Count; i++)
            {
                double timeInMinutes = (_DaliTWCurve4000K[i].Hour * 60) + _DaliTWCurve4000K[i].Minutes;
                double xValue = timeInMinutes * AreaWidth / UCData.XaxisMaxValue;
                double yValue = (_DaliTWCurve4000K[i].Value * AreaHeight / UCData.YaxisMaxValue);
                string nodeName = "Node" + (i + 1).ToString();
                UCData.AddStandardNodeLevels(xValue, yValue, nodeName, isNew: true, IsDiagramStatic: false, 1);
            }
            // Sorting runs once after both levels are added, so the order DefaultState walks is
            // the order this sort leaves.
            UCData.SortNodesDiagramLevels();
        }
        #endregion [3.2.2]
    }
}
