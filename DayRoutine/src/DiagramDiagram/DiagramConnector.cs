/*
 * Links two DiagramNode instances as a drawable diagram edge, raising change notification when the
 * endpoints, fill, selection or enabled state change. Its own coordinates are fixed at zero and
 * its meaning texts at empty, so its position comes only from Start and End.
 */
using System.Windows.Media;

namespace DayRoutine.DiagramDiagram
{
    public class DiagramConnector : DiagramObject
    {
        private DiagramNode _end;
        private DiagramNode _start;

        /// <summary>
        /// Public field; writing it directly skips the DefaultConnectorFill notification.
        /// </summary>
        public Brush _defaultConnectorFIll = Brushes.OrangeRed;

        public int DiagramLevel { get; set; } = 0;

        public Brush DefaultConnectorFill
        {
            get => _defaultConnectorFIll;
            set
            {
                _defaultConnectorFIll = value;
                NotifyPropertyChanged("DefaultConnectorFill");
            }
        }

        /// <summary>
        /// Assignments to X, Y, Xmeaning and Ymeaning are discarded.
        /// </summary>
        public override double X
        {
            get { return 0; }
            set { }
        }

        public override string Xmeaning
        {
            get { return ""; }
            set { }
        }

        public override double Y
        {
            get { return 0; }
            set { }
        }

        public override string Ymeaning
        {
            get { return ""; }
            set { }
        }

        public DiagramNode Start
        {
            get => _start;
            set
            {
                _start = value;
                NotifyPropertyChanged("Start");
            }
        }

        public DiagramNode End
        {
            get => _end;
            set
            {
                _end = value;
                NotifyPropertyChanged("End");
            }
        }

        private bool _isSelected { get; set; }

        /// <summary>
        /// IsSelected and IsEnabled hide the DiagramObject properties of the same names; only these
        /// notify, and reads through a DiagramObject reference see the base values.
        /// </summary>
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                NotifyPropertyChanged("IsSelected");
            }
        }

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

        /// <summary>
        /// Number of the connector
        /// </summary>
        public int NumC { get; set; }
    }
}
