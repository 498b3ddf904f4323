/*
 * Pairs a display name, handled by the UIElementVM base, with a command that views can bind to;
 * the command is set once at construction and may not be null.
 */
using System;
using System.Windows.Input;

namespace Lobster.MVVM
    {
    /// <summary>
    /// Class simplifying command with name to ViewModel.
    /// </summary>
    public class CommandViewModel : UIElementVM
        {
        public ICommand Command
            {
            get;
            private set;
            }

        public CommandViewModel(string displayName, ICommand command)
            : base(displayName)
            {
            if (command == null)
                throw new ArgumentNullException("cmd");
            this.Command = command;
            }
        }
    }
