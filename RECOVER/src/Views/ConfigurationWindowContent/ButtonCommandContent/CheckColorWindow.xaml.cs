/*
 * Code-behind for a Metro-styled window that its view model can close: once the window has loaded,
 * a DataContext implementing ICloseable gets its RequestClose event wired to Close.
 */
using System.Windows;
using System.Windows.Controls;
using MahApps.Metro.Controls;
using RECOVER.Infrastructure;

namespace RECOVER.Views.ConfigurationWindowContent.ButtonCommandContent
{
    /// <summary>
    /// Interaction logic for CheckColorWindow.xaml
    /// </summary>
    public partial class CheckColorWindow : MetroWindow
    {
        public CheckColorWindow()
        {
            this.InitializeComponent();
            // Waiting for Loaded lets a DataContext assigned after construction still be hooked.
            this.Loaded += (s, e) => {
                if (this.DataContext is ICloseable)
                {
                    (this.DataContext as ICloseable).RequestClose += (_, __) => this.Close();
                }
            };
        }
    }
}
