using System.Windows;

namespace RECOVER
{
    /// <summary> The program: opens the main window </summary>
    public partial class App : Application
    {
    }
}
