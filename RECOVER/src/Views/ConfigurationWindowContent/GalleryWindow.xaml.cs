/*
 * Code-behind for a Metro-styled window that closes on request from its view model: after Loaded,
 * a DataContext implementing ICloseableT has its RequestClose event routed to the window's Close
 * method.
 */
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Runtime.CompilerServices;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using MahApps.Metro.Controls;
using RECOVER.Infrastructure;

namespace RECOVER.Views.ConfigurationWindowContent
{
    /// <summary>
    /// Interaction logic for GalleryWindow.xaml
    /// </summary>
    public partial class GalleryWindow : MetroWindow
    {
        public GalleryWindow()
        {
            this.InitializeComponent();
            // Only the DataContext present at load time is hooked; one set later is not
            // subscribed.
            this.Loaded += (s, e) => {
                if (this.DataContext is ICloseableT)
                {
                    (this.DataContext as ICloseableT).RequestClose += (_, __) => this.Close();
                }
            };
        }
    }
}
