/*
 * Code-behind for a Metro-styled window that its view model can close: after Loaded, a DataContext
 * implementing ICloseableT has its RequestClose event routed to Close.
 */
using Microsoft.Win32;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using RECOVER.Infrastructure;
using System.Windows;
using System.Windows.Controls;
using EarthSeasonsSelector;

namespace RECOVER.Views.ConfigurationWindowContent
{
    /// <summary>
    /// Interaction logic for EarthSeasonsSelectorOnWindow.xaml
    /// </summary>
    public partial class EarthSeasonsSelectorOnWindow : MetroWindow
    {
        public EarthSeasonsSelectorOnWindow()
        {
            InitializeComponent();
            // Checking in Loaded picks up a DataContext assigned after the constructor runs.
            Loaded += (s, e) => {
                if (DataContext is ICloseableT)
                {
                    (DataContext as ICloseableT).RequestClose += (_, __) => Close();
                }
            };
        }

    }
}
