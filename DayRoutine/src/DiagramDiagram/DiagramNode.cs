/*
 * Defines a draggable diagram point that snaps X and Y to grid steps and turns them into display
 * text: X into a span of minutes, Y into a linear value or a stepped logarithmic one. Step,
 * value-per-step, offset and scaling settings must be set before X or Y, because both setters read
 * them only at assignment. DiagramNodesDataSource builds random nodes in that order and links them
 * with DiagramConnector chains, either one chain over the whole list or one chain per diagram
 * level.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Media;

namespace DayRoutine.DiagramDiagram
{
    public class DiagramNode : DiagramObject
    {
        private double _canvasbottom;
        private double _canvasleft;

        private double _localOpacity;

        /// <summary>
        /// Public field; assigning it directly skips the DefaultNodeFill notification.
        /// </summary>
        public Brush _defaultNodeFill = Brushes.Yellow;

        /// <summary>
        /// X step in canvas units, and minutes per step; the X setter divides by XStepNode, so a
        /// zero step turns X into NaN.
        /// </summary>
        public double XStepNode { get; set; }
        public double XStepValueNode { get; set; }
        /// <summary>
        /// Ymeaning is computed from these, yOffset and LogaritmicScaling only when Y is assigned;
        /// changing them later does not recompute it.
        /// </summary>
        public double YStepNode { get; set; }
        public double YStepValueNode { get; set; }
        public bool LogaritmicScaling { get; set; }

        public double yOffset { get; set; }

        public double Color0 { get; set; }
        public double Color1 { get; set; }
        public double Color2 { get; set; }
        public double Color3 { get; set; }

        /// <summary>
        /// Value of opacity of name text on node
        /// </summary>
        private double _startopacityoftext;

        public double StartOpacityOfText
        {
            get { return _startopacityoftext; }
            set
            {
                _startopacityoftext = value;
                NotifyPropertyChanged("StartOpacityOfText");
            }
        }

        public Brush DefaultNodeFill
        {
            get => _defaultNodeFill;
            set
            {
                _defaultNodeFill = value;
                NotifyPropertyChanged("DefaultNodeFill");
            }
        }

        public double CanvasLeft
        {
            get => _canvasleft;
            set
            {
                _canvasleft = value;
                NotifyPropertyChanged("CanvasLeft");
            }
        }

        public double CanvasBottom
        {
            get => _canvasbottom;
            set
            {
                _canvasbottom = value;
                NotifyPropertyChanged("CanvasBottom");
            }
        }

        private double _x;
        private string _xmeaning;
        private double _y;
        private string _ymeaning;

        /// <summary>
        /// Diagram level o node.0-Lm 1-K 2-Lx
        /// </summary>
        public int DiagramLevel { get; set; } = 0;

        /// <summary>
        /// Scaling of X axis to step of XStepNode
        /// </summary>
        public override double X
        {
            get => _x;
            set
            {
                // Snaps to the nearest multiple of XStepNode with Math.Round's default to-even
                // midpoints, so with step 10 an input of 25 becomes 20 and 35 becomes 40.
                _x = Math.Round(value / XStepNode) * XStepNode;
                NotifyPropertyChanged("X");
                // Step 10, 15 minutes per step and input 47 give _x 50, five steps, 75 minutes and
                // Xmeaning "01:15:00"; X listeners hear of the change before Xmeaning updates.
                var duration = (_x / XStepNode) * XStepValueNode;
                var ts = TimeSpan.FromMinutes(duration);
                Xmeaning = ts.ToString();
            }
        }

        public override string Xmeaning
        {
            get => _xmeaning;
            set
            {
                _xmeaning = value;
                NotifyPropertyChanged("Xmeaning");
            }
        }

        /// <summary>
        /// ZindexBinding for moving element wiith mouse
        /// </summary>
        private double _zindexbinding = 1;

        public double ZindexBinding
        {
            get => _zindexbinding;
            set
            {
                _zindexbinding = value;
                NotifyPropertyChanged("ZindexBinding");
            }
        }

        /// <summary>
        /// Scaling of Y axis to step of YStepNode
        /// </summary>
        public override double Y
        {
            get => _y;
            set
            {
                _y = Math.Round(value / YStepNode) * YStepNode;
                NotifyPropertyChanged("Y");

                // Step count times YStepValueNode, measured from yOffset and kept non-negative:
                // step 10, 5 per step, offset 100 and input 37 snap to 40, four steps, yvalue |100
                // − 20| = 80, shown as "80" in linear mode.
                var yvalue = Math.Abs(yOffset - _y / YStepNode * YStepValueNode);
                if (!LogaritmicScaling)
                {
                    Ymeaning = yvalue.ToString(CultureInfo.InvariantCulture);
                }
                else
                {
                    ////logarytmicznie od 1500 i ...
                    var log = Math.Log(1500, 2);

                    //multiple it /100 1->0.01
                    var yvalue2 = log + yvalue / 100;
                    //2^y
                    var tmpy = Math.Pow(2, yvalue2);

                    //create linear step
                    var roundto = 0;
                    // Logarithmic mode adds yvalue/100 to log2(1500), so yvalue 0 gives 1500 and
                    // each 100 doubles it; yvalue 80 gives about 2611.7, which falls in the 2000
                    // band and rounds up to 4000.
                    if (tmpy < 2000) roundto = 500;
                    else if (tmpy < 10000) roundto = 2000;
                    else roundto = 5000;

                    // The cap comes after the band is chosen, so anything above 40000 uses step
                    // 5000 and ends at exactly 40000; the lowest result is 1500.
                    if (tmpy > 40000) tmpy = 40000;
                    tmpy = Math.Ceiling(tmpy / roundto) * roundto;


                    Ymeaning = tmpy.ToString(CultureInfo.InvariantCulture);
                }
            }
        }

        public override string Ymeaning
        {
            get => _ymeaning;
            set
            {
                _ymeaning = value;
                NotifyPropertyChanged("Ymeaning");
            }
        }

        /// <summary>
        /// Number of nodes
        /// </summary>
        public int NumN { get; set; }

        /// <summary>
        /// Selection of node
        /// </summary>
        private bool _isSelected { get; set; }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                NotifyPropertyChanged("IsSelected");
            }
        }

        /// <summary>
        /// Enabling of node in canvas
        /// </summary>
        private bool _isenabled { get; set; }

        public bool IsEnabled
        {
            get { return _isenabled; }
            set
            {
                _isenabled = value;
                NotifyPropertyChanged("IsEnabled");
            }
        }

        public double LocalOpacity
        {
            get => _localOpacity;
            set
            {
                _localOpacity = value;
                NotifyPropertyChanged("LocalOpacity");
            }
        }
    }

    public class DiagramNodesDataSource
    {
        public int NodeNum = 0;
        public int NumN = 0;

        public int Numofpoints = 6;
        public Random Random = new Random();

        public DiagramNode GetRandomNode(int xmin, int xmax, int ymin, int ymax,
            double xstep, double xstepvalue, double ystep, double ystepvalue, int diagramlevels, double yoffset,
            bool logScalling)
        {
            // The level is drawn from 0 to diagramlevels − 1, so 0 or 1 both give level 0, and a
            // negative count throws ArgumentOutOfRangeException.
            var diaglevel = 0;
            if (diagramlevels != 1 || diagramlevels != 0) diaglevel = Random.Next(0, diagramlevels);

            // Random.Next excludes the upper bound, so the raw X lies in [xmin, xmax) before
            // snapping.
            var tmpx = Random.Next(xmin, xmax);
            var tmpy = Random.Next(ymin, ymax);
            // Object initializers assign in written order, so the step, offset and scaling
            // settings land before X and Y, whose setters read them.
            var node = new DiagramNode
            {
                XStepNode = xstep,
                XStepValueNode = xstepvalue,
                YStepNode = ystep,
                YStepValueNode = ystepvalue,
                yOffset = yoffset,
                LogaritmicScaling = logScalling,
                CanvasLeft = 30,
                CanvasBottom = 10,
                Name = "Node" + NodeNum,
                X = tmpx,
                Y = tmpy,
                IsNew = false,
                IsDragging = false,
                IsSelected = false,
                IsEnabled = true,
                DiagramLevel = diaglevel
            };
            return node;
        }

        public IEnumerable<DiagramNode> GetRandomNodes(int xmin, int xmax, int ymin, int ymax,
            double xstep, double xstepvalue, double ystep, double ystepvalue, double yoffset, bool logScalling)
        {
            // Only the count matters, since the lambda ignores the range values, and a level count
            // of 1 puts every node on level 0. The sequence is lazy: each enumeration draws a new
            // random set, so materialize it once with ToList to keep the same nodes.
            var nodes = Enumerable
                .Range(5, Numofpoints)
                .Select(x => GetRandomNode(xmin, xmax, ymin, ymax, xstep, xstepvalue, ystep, ystepvalue, 1, yoffset,
                    logScalling));

            return nodes;
        }

        public IEnumerable<DiagramNode> GetRandomNodes(int xmin, int xmax, int ymin, int ymax, double xstep,
            double xstepvalue, double ystep, double ystepvalue, int diagramlevels,
            int numberOfPoints, double yoffset, bool logScalling)
        {
            // Same lazy sequence with a caller-chosen count and level count; a negative
            // numberOfPoints makes Enumerable.Range throw.
            var nodes = Enumerable
                .Range(5, numberOfPoints)
                .Select(x => GetRandomNode(xmin, xmax, ymin, ymax, xstep, xstepvalue, ystep, ystepvalue, diagramlevels,
                    yoffset, logScalling));

            return nodes;
        }

        public DiagramConnector GetRandomConnector(IEnumerable<DiagramNode> nodes)
        {
            return new DiagramConnector
            {
            };
        }

        public IEnumerable<DiagramConnector> GetRandomConnectors(List<DiagramNode> nodes, bool multiLevel)
        {
            // Links neighbours in list order: n nodes give n − 1 connectors numbered 1 to n − 1,
            // fewer than two nodes give none, and random names from 1 to 99 can repeat.
            if (multiLevel == false)
            {
                var connectors = new List<DiagramConnector>();
                for (var i = 0; i < nodes.Count() - 1; i++)
                    connectors.Add(new DiagramConnector
                    {
                        Start = nodes[i],
                        End = nodes[i + 1],
                        Name = "Connector" + Random.Next(1, 100),
                        NumC = i + 1,
                        IsEnabled = true
                    });
                return connectors;
            }
            else
            {
                var connectors = new List<DiagramConnector>();
                // Max throws on an empty list. Each level is chained separately in list order:
                // levels [0,1,0,1,0] give 0→2→4 (NumC 1, 2) and 1→3 (NumC 1), with NumC and names
                // restarting per level.
                var maxLevel = nodes.Max(x => x.DiagramLevel);
                for (var j = 0; j < maxLevel + 1; j++)
                {
                    var nodesL = new List<DiagramNode>();
                    for (var k = 0; k < nodes.Count(); k++)
                        if (nodes[k].DiagramLevel == j)
                            nodesL.Add(nodes[k]);
                    // Level 0 keeps the OrangeRed default fill; higher levels are drawn Orange.
                    for (var i = 0; i < nodesL.Count() - 1; i++)
                        if (j == 0)
                            connectors.Add(new DiagramConnector
                            {
                                Start = nodesL[i],
                                End = nodesL[i + 1],
                                Name = "Connector" + i,
                                NumC = i + 1,
                                IsEnabled = true,
                                DiagramLevel = j
                            });
                        else
                            connectors.Add(new DiagramConnector
                            {
                                Start = nodesL[i],
                                End = nodesL[i + 1],
                                Name = "Connector" + i,
                                NumC = i + 1,
                                IsEnabled = true,
                                DiagramLevel = j,
                                DefaultConnectorFill = Brushes.Orange
                            });
                }

                return connectors;
            }
        }
    }
}

namespace DayRoutine
{
    public enum TypeOfYData
    {
        Lumen=0,
        Kelvin=1,
        Kelvin16=2,
        Lux=3,
        Percent=4,
        Percent5=5,
        Logaritmic=6,
        Brightness=7,
        ColorPreview=8,
    } 
}
