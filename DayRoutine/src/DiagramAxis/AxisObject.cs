/*
 * Base axis element: a plain coordinate pair without change notification.
 */
namespace DayRoutine.DiagramAxis
{
    public abstract class AxisObject : ViewModelBase
    {
        public double X { get; set; }

        public double Y { get; set; }
    }
}
