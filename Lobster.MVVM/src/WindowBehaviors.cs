/*
 * Attached Close command for a Window, letting a view model both veto and observe its closing.
 * While a window is closing, the command's CanExecute(null) decides, and false cancels the close.
 * Once the window has closed, Execute(null) runs. Both handlers read the current command from the
 * window at event time, so a null command at that moment leaves the close alone.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;

namespace Lobster.MVVM
    {
    //
    // Zachowanie okna po jego zamknięciu
    //
    public class WindowBehaviors
        {
        /// <summary>
        /// Registered under the name "Close", which is why the accessors are GetClose and SetClose
        /// although the field is ClosedProperty.
        /// </summary>
        public static readonly DependencyProperty ClosedProperty =
            DependencyProperty.RegisterAttached("Close",
            typeof(ICommand),
            typeof(WindowBehaviors),
            new PropertyMetadata(ClosedChanged));

        public static ICommand GetClose(DependencyObject obj)
            {
            return (ICommand) obj.GetValue(ClosedProperty);
            }

        public static void SetClose(DependencyObject obj, ICommand value)
            {
            obj.SetValue(ClosedProperty, value);
            }

        private static void ClosedChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
            {
            Window win = target as Window;
            if (win != null)
                {
                // The first command hooks Closing and Closed, and null unhooks them. Replacing
                // one command with another keeps the handlers, which read the command at the event.
                if (e.OldValue == null)
                    {
                    win.Closed += WindowClosed;
                    win.Closing += WindowClosing;
                    }
                else if (e.NewValue == null)
                    {
                    win.Closed -= WindowClosed;
                    win.Closing -= WindowClosing;
                    }
                }
            }

        private static void WindowClosed(object sender, EventArgs e)
            {
            ICommand command = GetClose(sender as Window);
            if (command != null)
                {
                command.Execute(null);
                }
            }

        private static void WindowClosing(object sender, CancelEventArgs e)
            {
            ICommand command = GetClose(sender as Window);
            if (command != null)
                {
                // Overwrites whatever Cancel held when this handler runs.
                e.Cancel = !command.CanExecute(null);
                }
            }
        }
    }
