/*
 * Code-behind that turns mouse events on the diagram into calls on the DrViewModel held in
 * DataContext. A left press on a node selects it and, when CanDrag allows, starts a drag that
 * captures the mouse on Area. Moves and the release on Area then carry the drag on and end it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DayRoutine.DiagramDiagram;

namespace DayRoutine
{
    /// <summary>
    /// The day-routine diagram: hands the mouse to its DrViewModel, which keeps the rules.
    /// </summary>
    public partial class DrView : UserControl
    {
        /// <summary>
        /// Set only while a drag is in progress. The move and release handlers do nothing while it
        /// is null.
        /// </summary>
        private DiagramNode _draggedNode;

        public DrView()
        {
            InitializeComponent();
        }

        private DrViewModel ViewModel => DataContext as DrViewModel;

        private void Node_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var node = (DiagramNode)((FrameworkElement)sender).DataContext;
            ViewModel.SelectNode(node);
            if (ViewModel.CanDrag(node))
            {
                _draggedNode = node;
                ViewModel.StartDrag(node);
                // Capture on Area keeps move and release events arriving here even when the
                // pointer leaves the canvas during the drag.
                Area.CaptureMouse();
            }
            // Marked handled, so the press routes no further.
            e.Handled = true;
        }

        private void Node_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            ViewModel.DeleteNode((DiagramNode)((FrameworkElement)sender).DataContext);
            e.Handled = true;
        }

        private void Area_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only a double click adds a node, placed at the pointer position in Area coordinates.
            if (e.ClickCount != 2 || ViewModel == null) return;
            var position = e.GetPosition(Area);
            ViewModel.AddNode(position.X, position.Y);
        }

        private void Area_MouseMove(object sender, MouseEventArgs e)
        {
            if (_draggedNode == null) return;
            var position = e.GetPosition(Area);
            ViewModel.DragNode(_draggedNode, position.X, position.Y);
        }

        private void Area_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (_draggedNode == null) return;
            var node = _draggedNode;
            // Cleared before the capture is released and EndDrag runs, so from here on the move
            // handler sees no drag in progress.
            _draggedNode = null;
            Area.ReleaseMouseCapture();
            ViewModel.EndDrag(node);
        }
    }
}
