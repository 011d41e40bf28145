/*
 * Wraps a parameterless action as a command: Execute ignores its parameter and runs Action,
 * CanExecute returns IsEnabled, and every IsEnabled assignment raises CanExecuteChanged, even when
 * the value does not change.
 */
using System;

namespace EarthSeasonsSelector.DiagramDiagram
{
    public class DiagramCommand
    {
        private bool _isEnabled;

        public DiagramCommand(Action action)
        {
            Action = action;
        }

        public Action Action { get; set; }

        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                _isEnabled = value;

                CanExecuteChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public void Execute(object parameter)
        {
            // A null Action makes Execute do nothing.
            Action?.Invoke();
        }

        public bool CanExecute(object parameter)
        {
            return IsEnabled;
        }

        public event EventHandler CanExecuteChanged;
    }
}
