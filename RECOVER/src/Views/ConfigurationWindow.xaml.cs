using MahApps.Metro.Controls;
using RECOVER.Infrastructure;

namespace RECOVER.Views
{
    /// <summary> The configuration editor; closes when its view model asks </summary>
    public partial class ConfigurationWindow : MetroWindow
    {
        public ConfigurationWindow()
        {
            InitializeComponent();
            Loaded += (s, e) =>
            {
                if (DataContext is ICloseable closeable)
                    closeable.RequestClose += (_, __) => Close();
            };
        }
    }
}
