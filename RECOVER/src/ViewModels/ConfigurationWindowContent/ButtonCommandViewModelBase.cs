/*
 * Common base for the button function view models: their command kind, names, icon and
 * selectability, held as plain properties without change notification.
 */
using RECOVER.Infrastructure;

namespace RECOVER.ViewModels.ConfigurationWindowContent
{
    public abstract class ButtonCommandViewModelBase : ViewModelBase
    {
        #region Properties

        public AvailableCommands AvailableCommand { get; set; }

        public string ButtonFunctionName { get; set; }

        public string ButtonName { get; set; }

        public string IconPath { get; set; }

        public bool IsSelectable { get; set; }

        public string NameComboBox { get; set; }

        #endregion Properties
    }
}
