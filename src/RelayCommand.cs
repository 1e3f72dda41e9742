/*
 * Wraps delegates as a WPF ICommand: Execute passes the parameter to the action, CanExecute asks
 * the optional predicate, and bound controls re-query CanExecute only when the owner calls
 * NotifyCanExecuteChanged.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace SearchForWorkitemsChanges
{
    class RelayCommand : ICommand
    {
        private Action<object> execCmd;

        private Func<object, bool> canExecCmd;

        public RelayCommand(Action<object> execute)
        {
            this.execCmd = execute;
        }

        public RelayCommand(Func<object, bool> canExecute, Action<object> execute)
            : this(execute)
        {
            this.canExecCmd = canExecute;
        }

        [System.Diagnostics.DebuggerStepThrough]
        public bool CanExecute(object parameter)
        {
            // Without a predicate the command is always enabled; otherwise the predicate's answer
            // for this parameter decides.
            return this.canExecCmd == null || this.canExecCmd(parameter);
        }

        // Raises the CanExecuteChanged event
        public void NotifyCanExecuteChanged()
        {
            if (null != this.CanExecuteChanged)
            {
                // Invoke blocks until the handlers have run on the UI dispatcher, so worker
                // threads can call this method.
                Application.Current.Dispatcher.Invoke((Action)delegate
                {
                    this.CanExecuteChanged(this, new EventArgs());
                });
            }
        }

        public event System.EventHandler CanExecuteChanged;

        [System.Diagnostics.DebuggerStepThrough]
        public void Execute(object parameter)
        {
            if (this.execCmd != null)
            {
                this.execCmd(parameter);
            }
        }
    }
}
