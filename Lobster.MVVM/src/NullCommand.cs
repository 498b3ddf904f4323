/*
 * Command that is never executable and does nothing when executed; CanExecuteChanged starts with
 * an empty handler, so invoking it never meets null.
 */
using System;
using System.Windows.Input;

namespace Lobster.MVVM
    {
    //
    // Komenda nie robi nic.
    //
    public class NullCommand : ICommand
        {
        public bool CanExecute(object parameter)
            {
            return false;
            }

        public event EventHandler CanExecuteChanged = delegate(object a, EventArgs e) { };

        public void Execute(object parameter)
            {
            return;
            }
        }
    }
