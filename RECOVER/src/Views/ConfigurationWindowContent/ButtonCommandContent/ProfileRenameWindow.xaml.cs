using MahApps.Metro.Controls;
using RECOVER.Infrastructure;

namespace RECOVER.Views.ConfigurationWindowContent.ButtonCommandContent
{
    /// <summary> Asks the name a day-routine profile is saved under </summary>
    public partial class ProfileRenameWindow : MetroWindow
    {
        public ProfileRenameWindow()
        {
            InitializeComponent();
            Loaded += (s, e) =>
            {
                if (DataContext is ICloseableT closeable)
                    closeable.RequestClose += (_, __) => Close();
            };
        }
    }
}
