/*
 * Defines the shared shape of diagram elements: a name, state flags and an abstract X/Y pair, each
 * with a string form that subclasses supply. The flags here are plain auto-properties that raise
 * no change notification.
 */
namespace EarthSeasonsSelector.DiagramDiagram
{
    // Base class for all diagram objects
    public abstract class DiagramObject : ViewModelBase
    {
        public string Name { get; set; }

        public bool IsNew { get; set; }

        public bool IsDragging { get; set; }

        public bool IsDraggingComplete { get; set; }

        public bool IsSelected { get; set; }

        public bool IsEnabled { get; set; }

        public abstract double X { get; set; }

        public abstract string Xmeaning { get; set; }

        public abstract double Y { get; set; }

        public abstract string Ymeaning { get; set; }
    }
}
