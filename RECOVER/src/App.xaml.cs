using System;
using System.Windows;
using RECOVER.ViewModels;
using RECOVER.Views;

namespace RECOVER
{
    /// <summary> The program: opens the main window with its view model </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            var window = new MainWindow();
            MainWindow = window;
            MainWindowViewModel viewModel;
            try
            {
                viewModel = new MainWindowViewModel();
            }
            catch (ArgumentException)
            {
                // A folder beside the program is missing: the view model has said so and asked to
                // close before anyone could listen.
                Shutdown();
                return;
            }
            window.DataContext = viewModel;
            viewModel.RequestClose += (s, a) => window.Close();
            window.Show();
        }
    }
}
