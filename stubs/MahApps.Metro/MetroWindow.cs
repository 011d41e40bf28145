// Stand-in for the MahApps.Metro UI library, which no registry here serves: only what the
// program calls. MetroWindow is a plain WPF window; the dialogs are plain WPF message boxes.
using System.Threading.Tasks;
using System.Windows;

namespace MahApps.Metro.Controls
{
    /// <summary> Plain WPF window in the place of the Metro-styled one </summary>
    public class MetroWindow : Window
    {
    }
}

namespace MahApps.Metro.Controls.Dialogs
{
    /// <summary> Buttons a message dialog shows </summary>
    public enum MessageDialogStyle
    {
        Affirmative
    }

    /// <summary> The button a message dialog was closed with </summary>
    public enum MessageDialogResult
    {
        Negative,
        Affirmative
    }

    /// <summary> Dialog settings; the callers pass none and the stand-in reads none </summary>
    public class MetroDialogSettings
    {
    }

    /// <summary> Shows messages over a window </summary>
    public static class DialogManager
    {
        public static Task<MessageDialogResult> ShowMessageAsync(this MetroWindow window, string title, string message,
            MessageDialogStyle style = MessageDialogStyle.Affirmative, MetroDialogSettings settings = null)
        {
            var answer = MessageBox.Show(window, message, title, MessageBoxButton.OK);
            return Task.FromResult(answer == MessageBoxResult.OK ? MessageDialogResult.Affirmative : MessageDialogResult.Negative);
        }
    }
}
