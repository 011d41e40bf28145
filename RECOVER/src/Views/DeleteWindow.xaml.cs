using MahApps.Metro.Controls;
using RECOVER.Infrastructure;

namespace RECOVER.Views
{
    /// <summary> Dialog of its view model; closes when the view model asks </summary>
    public partial class DeleteWindow : MetroWindow
    {
        public DeleteWindow()
        {
            InitializeComponent();
            Loaded += (s, e) =>
            {
                if (DataContext is ICloseableT closeable) closeable.RequestClose += (_, __) => Close();
            };
        }
    }
}
