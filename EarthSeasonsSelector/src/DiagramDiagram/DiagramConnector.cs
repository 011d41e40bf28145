/*
 * Models a link between two DiagramNode objects, held in Start and End, with selection and enabled
 * flags that notify on change. X and Y always read 0 and their meaning strings always read empty,
 * and writes to them are ignored, so a connector has no position of its own.
 */
namespace EarthSeasonsSelector.DiagramDiagram
{
    public class DiagramConnector : DiagramObject
    {
        private DiagramNode _end;
        private DiagramNode _start;

        public override double X { get => 0; set { } }
        public override string Xmeaning { get => ""; set { } }
        public override double Y { get => 0; set { } }
        public override string Ymeaning { get => ""; set { } }

        public DiagramNode Start
        {
            get => _start;
            set
            {
                _start = value;
                NotifyPropertyChanged(nameof(Start));
            }
        }

        public DiagramNode End
        {
            get => _end;
            set
            {
                _end = value;
                NotifyPropertyChanged(nameof(End));
            }
        }

        private bool _isSelected { get; set; }

        /// <summary>
        /// This IsSelected and the IsEnabled below hide the DiagramObject properties of the same
        /// names rather than overriding them, so code holding a connector as DiagramObject uses the
        /// base's separate flags, which raise no notification.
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
        /// <summary>
        /// DiagramNodesDataSource.GetRandomConnectors sets this to the connector's 1-based position
        /// in the chain.
        /// </summary>
        public int NumC {get;set;}
    }
}
