using MahApps.Metro.Controls;
using RECOVER.Infrastructure;

namespace RECOVER.Views
{
    /// <summary> Dialog of its view model; closes when the view model asks </summary>
    public partial class ShowErrorsWindow : MetroWindow
    {
        public ShowErrorsWindow()
        {
            InitializeComponent();
            Loaded += (s, e) =>
            {
                if (DataContext is ICloseable closeable) closeable.RequestClose += (_, __) => Close();
            };
        }
    }
}
