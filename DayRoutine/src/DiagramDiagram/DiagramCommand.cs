/*
 * Wraps an Action as a command whose availability is the IsEnabled flag; setting that flag raises
 * CanExecuteChanged so listeners query CanExecute again.
 */
using System;

namespace DayRoutine.DiagramDiagram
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
            get => _isEnabled;
            set
            {
                _isEnabled = value;
                CanExecuteChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Runs Action without checking IsEnabled; a null Action does nothing.
        /// </summary>
        public void Execute(object parameter)
        {
            Action?.Invoke();
        }

        public bool CanExecute(object parameter)
        {
            return IsEnabled;
        }

        public event EventHandler CanExecuteChanged;
    }
}
