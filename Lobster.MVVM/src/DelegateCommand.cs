/*
 * Wraps an execute delegate and an optional can-execute predicate as an ICommand. With no
 * predicate the command is always enabled. CanExecuteChanged subscriptions go straight to WPF's
 * CommandManager, so CanExecute is re-queried on its global requery events rather than raised by
 * this class.
 */
using System;
using System.Windows.Input;

namespace Lobster.MVVM
{
    public class DelegateCommand : ICommand
    {
        readonly Action<object> execute;
        readonly Predicate<object> canExecute;

        public DelegateCommand(Action<object> execute)
            : this(execute, null)
        {
        }

        public DelegateCommand(Action<object> execute, Predicate<object> canExecute)
        {
            if (execute == null)
                throw new ArgumentNullException("execute");

            this.execute = execute;
            this.canExecute = canExecute;
        }

        public bool CanExecute(object parameter)
        {
            return canExecute == null || canExecute(parameter);
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public void Execute(object parameter)
        {
            execute(parameter);
        }
    }
}
