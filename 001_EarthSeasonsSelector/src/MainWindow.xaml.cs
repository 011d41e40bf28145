using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace EarthSeasonsSelector
{
    public partial class MainWindow : UserControl
    {
        private double _zoomValue = 1.0;
        public double MaxZoom = 2.0;
        public double MinZoom =1 ;

        public MainWindow()
        {
            InitializeComponent();
        }

        protected override void OnPreviewMouseWheel(MouseWheelEventArgs e)
        {
            // A zero delta falls to the zoom-out branch.
            if (e.Delta > 0)
            {
                if(_zoomValue<=MaxZoom)
                _zoomValue += 0.005;
            }
            else
            {
                if(_zoomValue>=MinZoom)
                _zoomValue -= 0.005;
            }

            ScaleTransform scale = new ScaleTransform(_zoomValue, _zoomValue);
            // LayoutTransform rather than RenderTransform, so the ScrollViewer measures the scaled
            // size and its scroll range follows the zoom.
            Together.LayoutTransform = scale;
            // Marking the wheel event handled keeps the ScrollViewer from also scrolling on the
            // same turn.
            e.Handled = true;
        }

        private void Diagram_MouseLeave(object sender, MouseEventArgs e)
        {
            // Leaving the panel always restores 1.0 scale.
            _zoomValue = 1.0;

            ScaleTransform scale = new ScaleTransform(_zoomValue, _zoomValue);
            Together.LayoutTransform = scale;
            e.Handled = true;
        }
    }
}
