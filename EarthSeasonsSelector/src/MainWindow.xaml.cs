/*
 * Zooms the Together element with the mouse wheel and lets the user drag diagram nodes on
 * YearCanvas. Wheel steps change a shared zoom factor applied as a layout scale, which the leave
 * handler resets to 1. A node press captures the mouse on the canvas, so moves feed MoveNode until
 * release.
 */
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
            if (e.Delta > 0)
            {
                // The bound is checked before the step, so 2.0 can become 2.005.
                if(_zoomValue<=MaxZoom)
                _zoomValue += 0.005;
            }
            else
            {
                // Likewise 1.0 can drop to 0.995.
                if(_zoomValue>=MinZoom)
                _zoomValue -= 0.005;
            }

            ScaleTransform scale = new ScaleTransform(_zoomValue, _zoomValue);
            Together.LayoutTransform = scale;
            // Handling the preview stops the bubbling wheel event from scrolling inner controls.
            e.Handled = true;
        }

        private DiagramDiagram.DiagramNode _draggedNode;

        private void Node_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _draggedNode = (DiagramDiagram.DiagramNode)((FrameworkElement)sender).DataContext;
            // Capture keeps move and button-up events reaching the canvas after the pointer leaves
            // the node.
            YearCanvas.CaptureMouse();
            e.Handled = true;
        }

        private void YearCanvas_MouseMove(object sender, MouseEventArgs e)
        {
            if (_draggedNode == null || !(DataContext is DrViewModel viewModel)) return;
            // Canvas-relative coordinates are passed unchanged to MoveNode.
            var position = e.GetPosition(YearCanvas);
            viewModel.MoveNode(_draggedNode, position.X, position.Y);
        }

        private void YearCanvas_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            _draggedNode = null;
            YearCanvas.ReleaseMouseCapture();
        }

        private void Diagram_MouseLeave(object sender, MouseEventArgs e)
        {
            _zoomValue = 1.0;

            ScaleTransform scale = new ScaleTransform(_zoomValue, _zoomValue);
            Together.LayoutTransform = scale;
            e.Handled = true;
        }
    }
}
