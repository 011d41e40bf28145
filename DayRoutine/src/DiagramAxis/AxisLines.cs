/*
 * An axis segment between two AxisData points that notifies bindings when an endpoint object is
 * replaced, not when an endpoint's own X or Y changes.
 */
namespace DayRoutine.DiagramAxis
{
    public class AxisLines : AxisObject
    {
        private AxisData _end;
        private AxisData _start;

        public AxisData Start
        {
            get => _start;
            set
            {
                _start = value;
                NotifyPropertyChanged("Start");
            }
        }

        public AxisData End
        {
            get => _end;
            set
            {
                _end = value;
                NotifyPropertyChanged("End");
            }
        }
    }
}
