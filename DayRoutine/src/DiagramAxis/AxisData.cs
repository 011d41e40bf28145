/*
 * An axis point carrying a Yvalue label that raises change notification; its X and Y do not.
 */
namespace DayRoutine.DiagramAxis
{
    public class AxisData : AxisObject
    {
        private string _yvalue;

        public string Yvalue
        {
            get => _yvalue;
            set
            {
                _yvalue = value;
                NotifyPropertyChanged("Yvalue");
            }
        }
    }
}
