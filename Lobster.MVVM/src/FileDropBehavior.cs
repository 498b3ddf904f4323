/*
 * Forwards files dragged onto an element to a bound command. OnAttached turns on AllowDrop and
 * hooks DragEnter and Drop, and OnDetaching undoes both. DragEnter only picks the cursor effect
 * from CanExecute. Drop checks CanExecute again and runs the command with the "FileDrop" data.
 */
namespace Lobster.MVVM
{
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Interactivity;

    public class FileDropBehavior : Behavior<DependencyObject>
    {
        public static readonly DependencyProperty FileDropProperty = DependencyProperty.Register("FileDrop", typeof(ICommand), typeof(FileDropBehavior));

        public ICommand FileDrop
        {
            get { return (ICommand)GetValue(FileDropProperty); }
            set { SetValue(FileDropProperty, value); }
        }

        protected override void OnAttached()
        {
            base.OnAttached();

            // The behaviour accepts any DependencyObject, so an object that is not a
            // FrameworkElement is attached without any drag handling.
            var control = AssociatedObject as FrameworkElement;

            if (control != null)
            {
                control.AllowDrop = true;
                control.Drop += new DragEventHandler(Drop);
                control.DragEnter += new DragEventHandler(DragEnter);
            }
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            
            var control = AssociatedObject as FrameworkElement;

            if (control != null)
            {
                control.AllowDrop = false;
                // Removal works with new delegate instances because delegates to the same method
                // on the same instance compare equal.
                control.Drop -= new DragEventHandler(Drop);
                control.DragEnter -= new DragEventHandler(DragEnter);
            }
        }

        private void DragEnter(object sender, DragEventArgs e)
        {
            var control = sender as FrameworkElement;
            if (control == null)
                return;

            if (e.Data == null)
                return;

            // Drags without the "FileDrop" format are left unhandled, so other handlers on the
            // route still see them.
            if (!e.Data.GetDataPresent("FileDrop"))
                return;

            var command = FileDrop;
            if (command == null)
                return;

            // Handled marks the event as consumed here even when CanExecute refuses the data.
            e.Handled = true;

            // Effects only changes cursor feedback; Drop calls CanExecute again.
            if (command.CanExecute(e.Data.GetData("FileDrop")))
                e.Effects = DragDropEffects.Link;
            else
                e.Effects = DragDropEffects.None;
        }

        private void Drop(object sender, DragEventArgs e)
        {
            var control = sender as FrameworkElement;
            if (control == null)
                return;

            if (e.Data == null)
                return;

            if (!e.Data.GetDataPresent("FileDrop"))
                return;

            var command = FileDrop;
            if (command == null)
                return;

            e.Handled = true;
            // The payload is the file-path array from the "FileDrop" format, the same object
            // passed to CanExecute, which is checked again here.
            if (command.CanExecute(e.Data.GetData("FileDrop")))
                command.Execute(e.Data.GetData("FileDrop"));
        }
    }
}
