using MahApps.Metro.Controls;

namespace RECOVER.Views
{
    /// <summary> The main window: devices, configuration files, time and date </summary>
    public partial class MainWindow : MetroWindow
    {
        public MainWindow()
        {
            InitializeComponent();
        }
    }
}
