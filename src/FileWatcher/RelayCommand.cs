using System;
using System.Windows.Input;

namespace FileWatcher
{
    /// <summary>
    /// A command that runs the given action. It is always enabled.
    /// </summary>
    class RelayCommand : ICommand
    {
        private readonly Action action;

        public event EventHandler CanExecuteChanged;

        public RelayCommand(Action action)
        {
            if (action == null)  throw new ArgumentNullException("action");

            this.action = action;
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            action();
        }
    }
}
