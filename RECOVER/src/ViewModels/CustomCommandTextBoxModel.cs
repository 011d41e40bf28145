/*
 * Holds the bindable state of one cell in the custom command grid: an index label, a caption, the
 * command value the user types or a reply is written into, and a background brush. Each setter
 * stores the value and raises a change notification through the base class without first comparing
 * it to the old value, so even an unchanged assignment refreshes bound views.
 */
using System.Windows.Media;

namespace RECOVER.ViewModels
{
    public class CustomCommandTextBoxModel : ViewModelBase
    {
        private string _sequenceNumber;
        private string _textBoxText;
        private string _textBoxCommand;
        /// <summary>
        /// Starts white; the custom command view model replaces it for the four header cells.
        /// </summary>
        private Brush _textBoxBackgroundColor = new SolidColorBrush(Color.FromRgb(255, 255, 255));

        public string SequenceNumber
        {
            get => _sequenceNumber;
            set
            {
                _sequenceNumber = value;
                NotifyPropertyChanged(nameof(SequenceNumber));
            }
        }
        public Brush TextBoxBackgroundColor
        {
            get => _textBoxBackgroundColor;
            set
            {
                _textBoxBackgroundColor = value;
                NotifyPropertyChanged(nameof(TextBoxBackgroundColor));
            }
        }

        public string TextBoxText
        {
            get => _textBoxText;
            set
            {
                _textBoxText = value;
                NotifyPropertyChanged(nameof(TextBoxText));
            }
        }

        public string TextBoxCommand
        {
            get => _textBoxCommand;
            set
            {
                _textBoxCommand = value;
                NotifyPropertyChanged(nameof(TextBoxCommand));
            }
        }
    }
}
