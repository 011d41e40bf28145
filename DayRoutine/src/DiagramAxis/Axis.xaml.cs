using System.Windows.Controls;

namespace DayRoutine.DiagramAxis
{
    /// <summary>
    ///     Interaction logic for Axis.xaml
    /// </summary>
    public partial class Axis : UserControl
    {
        public Axis()
        {
            // This loads Axis.xaml, where the Viewbox scales the ListBox to the control size.
            InitializeComponent();
        }

        
    }
}
