/*
 * Supplies fixed data for the on/off middle button: a constant name and tooltip, a settable icon
 * path, and an illumination color that notifies bindings when set and starts as RGB 65, 177, 255.
 */
using RECOVER.Infrastructure;
using System.Windows.Media;

namespace RECOVER.ViewModels.ConfigurationWindowContent
{
    public class ButtonMiddleViewModel : ViewModelBase, IPageViewModel, IPageViewModel2, IPageViewModel3
    {
        public string ButtonName => "off/on";

        public Color IlluminationColorBinding
        {
            get
            {
                return _illuminationColorBinding;
            }
            set
            {
                _illuminationColorBinding = value;
                NotifyPropertyChanged("IlluminationColorBinding");
            }
        }

        public string IconPath { get; set; }
        private Color _illuminationColorBinding = Color.FromRgb(65, 177, 255);

        public string ToolTipText => "ON/OFF";
    }
}
