namespace Lobster.MVVM
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using System.Windows.Media;

    public class ListBoxBehaviors
    {
        class ListBoxBehaviorData
        {
            public Point DragStart;
        }
        // create a table to store the behavior data; it holds its list boxes weakly
        static ConditionalWeakTable<ListBox, ListBoxBehaviorData> ListBoxExData = new ConditionalWeakTable<ListBox, ListBoxBehaviorData>();

        //
        // register a dependency property DoubleClick to the fe ListBox control
        //
        public static readonly DependencyProperty DoubleClickProperty = DependencyProperty.RegisterAttached("DoubleClick", typeof(ICommand), typeof(ListBoxBehaviors), new PropertyMetadata(DoubleClickChanged));


        public static ICommand GetDoubleClick(DependencyObject obj)
        {
            return (ICommand)obj.GetValue(DoubleClickProperty);
        }

        public static void SetDoubleClick(DependencyObject obj, ICommand value)
        {
            obj.SetValue(DoubleClickProperty, value);
        }

        // This method is executed when DoubleClicked DependencyProperty is set to a valid command
        // we'll wire-up the double click event of the listbox control
        private static void DoubleClickChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            ListBox control = target as ListBox;
            if (control != null)
            {
                // Only the first command hooks the event; a later one is read at the double-click,
                // so each double-click runs it once.
                if (e.OldValue == null)
                {
                    control.MouseDoubleClick += new MouseButtonEventHandler(OnDoubleClicked);
                }
                else if (e.NewValue == null) // Remove Command
                {
                    // Removing a fresh delegate works because delegate equality compares target
                    // and method; the static handler matches the one added.
                    control.MouseDoubleClick -= new MouseButtonEventHandler(OnDoubleClicked);
                }
            }
        }

        // This method is for wiring up the MouseDoubleClick event of the ListBox
        // In this method, we'll execute the command that is tied to the "DoubleClicked" DP
        private static void OnDoubleClicked(object sender, EventArgs e)
        {
            ListBox ctrl = sender as ListBox;
            if (ctrl != null)
            {
                ICommand command = GetDoubleClick(ctrl);
                // The selected item, possibly null, is both the CanExecute and the Execute
                // parameter, not the item under the pointer.
                if (command != null && command.CanExecute(ctrl.SelectedItem))
                    command.Execute(ctrl.SelectedItem);
            }
        }

        //
        // Registers a dependency property EnsureVisible to the fe ListBox control
        //
        public static readonly DependencyProperty EnsureVisibleProperty = DependencyProperty.RegisterAttached("EnsureVisible", typeof(bool), typeof(ListBoxBehaviors), new UIPropertyMetadata(EnsureVisibleChanged));

        public static bool GetEnsureVisible(DependencyObject obj)
        {
            return (bool)obj.GetValue(EnsureVisibleProperty);
        }

        public static void SetEnsureVisible(DependencyObject obj, bool value)
        {
            obj.SetValue(EnsureVisibleProperty, value);
        }

        // This method is executed when EnsureVisible DependencyProperty is set
        // ensure visible flag was set, wire-up the SelectionChanged event of the control
        private static void EnsureVisibleChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            ListBox control = target as ListBox;
            if (control != null)
            {
                // True subscribes and false unsubscribes; the flag is rechecked on each selection.
                if ((bool)e.NewValue)
                {
                    control.SelectionChanged += OnSelectionChanged;
                }
                else //remove value
                {
                    control.SelectionChanged -= OnSelectionChanged;
                }
            }
        }

        // This method is for wiring up the SelectionChanged event of the control
        // In this method, we'll scroll to the item when selected
        private static void OnSelectionChanged(object o, SelectionChangedEventArgs e)
        {
            ListBox lb = o as ListBox;

            // Assumes the sender is a ListBox; this handler is only attached to ListBox instances
            // above.
            bool ensureVisible = GetEnsureVisible(lb);

            if (ensureVisible && lb.SelectedItem != null)
            {
                lb.ScrollIntoView(lb.SelectedItem);
            }
        }

        // FileDrop dependency property that takes an ICommand as value
        public static readonly DependencyProperty FileDropProperty = DependencyProperty.RegisterAttached("FileDrop", typeof(ICommand), typeof(ListBoxBehaviors), new UIPropertyMetadata(FileDropChanged));

        public static ICommand GetFileDrop(DependencyObject obj)
        {
            return (ICommand)obj.GetValue(FileDropProperty);
        }

        public static void SetFileDrop(DependencyObject obj, ICommand value)
        {
            obj.SetValue(FileDropProperty, value);
        }

        // This method is executed when DropFile DependencyProperty is set to a valid command
        // we'll wire-up the Drop event of the listbox control
        private static void FileDropChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            ListBox ctrl = target as ListBox;
            if (ctrl != null)
            {
                // Only the first command hooks the events; a later one is read at the drop.
                if (e.OldValue == null)
                {
                    ctrl.AllowDrop = true;
                    ctrl.Drop += new DragEventHandler(listBox_Drop);
                    ctrl.DragEnter += new DragEventHandler(listBox_DragEnter);
                    ctrl.DragOver += new DragEventHandler(listBox_DragEnter);
                }
                else if (e.NewValue == null) // Remove Command
                {
                    ctrl.AllowDrop = false;
                    ctrl.Drop -= new DragEventHandler(listBox_Drop);
                    ctrl.DragEnter -= new DragEventHandler(listBox_DragEnter);
                    ctrl.DragOver -= new DragEventHandler(listBox_DragEnter);
                }
            }
        }

        private static void listBox_DragEnter(object sender, DragEventArgs e)
        {
            var ctrl = sender as ListBox;
            if (ctrl == null)
                return;

            if (e.Data == null)
                return;

            // Only Explorer-style file lists ("FileDrop" format) are reacted to; other data leaves
            // the event unhandled for other handlers.
            if (!e.Data.GetDataPresent("FileDrop"))
                return;

            var vm = GetFileDrop(ctrl);
            if (vm == null)
                return;

            e.Handled = true;

            // Link effect shows the drop is accepted; the command receives the same data object,
            // an array of file paths, that Execute will get.
            if (vm.CanExecute(e.Data.GetData("FileDrop")))
                e.Effects = DragDropEffects.Link;
            else
                e.Effects = DragDropEffects.None;
        }

        private static void listBox_Drop(object sender, DragEventArgs e)
        {
            var ctrl = sender as ListBox;
            if (ctrl == null)
                return;

            if (e.Data == null)
                return;

            if (!e.Data.GetDataPresent("FileDrop"))
                return;

            var vm = GetFileDrop(ctrl);
            if (vm == null)
                return;

            e.Handled = true;
            // CanExecute is checked again, as DragEnter and DragOver only set the cursor feedback.
            if (vm.CanExecute(e.Data.GetData("FileDrop")))
                vm.Execute(e.Data.GetData("FileDrop"));
        }

        //
        // DragStart command dependency property
        //
        public static readonly DependencyProperty FileDragProperty = DependencyProperty.RegisterAttached("FileDrag", typeof(ICommand), typeof(ListBoxBehaviors), new UIPropertyMetadata(FileDragChanged));

        public static ICommand GetFileDrag(DependencyObject obj)
        {
            return (ICommand)obj.GetValue(FileDragProperty);
        }

        public static void SetFileDrag(DependencyObject obj, ICommand value)
        {
            obj.SetValue(FileDragProperty, value);
        }

        // This method is executed when FileDrag is changed
        // Only now MouseMove can be enabled.
        private static void FileDragChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            ListBox ctrl = target as ListBox;
            if (ctrl == null)
                return;

            // Preview events are used so the press position is recorded before the ListBox's own
            // selection handling consumes the mouse events.
            // Only the first command hooks the events; a later one is read at the move.
            if (e.OldValue == null)
            {
                ctrl.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(listBox_MouseLeftButtonDown);
                ctrl.PreviewMouseMove += new MouseEventHandler(listBox_MouseMove);
            }
            else if (e.NewValue == null) // Remove Command
            {
                ctrl.PreviewMouseLeftButtonDown -= new MouseButtonEventHandler(listBox_MouseLeftButtonDown);
                ctrl.PreviewMouseMove -= new MouseEventHandler(listBox_MouseMove);
            }
        }
        private static T FindAnchestor<T>(DependencyObject current) where T : DependencyObject
        {
            do
            {
                if (current is T)
                {
                    return (T)current;
                }
                // Walks up the visual tree from the hit element, e.g. a TextBlock inside the item
                // template, to the enclosing ListBoxItem.
                current = VisualTreeHelper.GetParent(current);
            }
            while (current != null);
            return null;
        }

        // This method starts dragging of a ListBoxItem.
        // It executes the FileDrag command once the mouse has moved far enough from the stored position
        private static void listBox_MouseMove(object sender, MouseEventArgs e)
        {
            var ctrl = sender as ListBox;
            if (ctrl == null)
                return;

            ListBoxBehaviorData ctrlData;

            // No stored start point means no press has been seen on this list yet, so a drag
            // cannot have begun.
            if (!ListBoxExData.TryGetValue(ctrl, out ctrlData))
                return;

            // Positions are taken relative to the window root, matching the stored start point so
            // the difference is consistent.
            Point mousePos = e.GetPosition(null);
            Vector diff = ctrlData.DragStart - mousePos;
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // Exceeding the system drag threshold on either axis starts the drag; the command
                // may fire on every further move while the button is held.
                if ((System.Math.Abs(diff.X) > SystemParameters.MinimumHorizontalDragDistance) || (System.Math.Abs(diff.Y) > SystemParameters.MinimumVerticalDragDistance))
                {
                    var command = GetFileDrag(ctrl);
                    if (command == null)
                        return;

                    var lbi = FindAnchestor<ListBoxItem>((DependencyObject)e.OriginalSource);

                    if (lbi == null)
                        return;

                    command.Execute(lbi);
                }
            }
            else
            {
                // A move with the button up ends the press, so a later press outside the list
                // cannot be measured from this start point.
                ListBoxExData.Remove(ctrl);
            }
        }

        // This method is used when a drag is started
        // - Get mouse position
        // - store position
        private static void listBox_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var ctrl = sender as ListBox;
            if (ctrl == null)
                return;

            ListBoxBehaviorData ctrlData = null;

            if (ListBoxExData.TryGetValue(ctrl, out ctrlData) == false)
            {
                ctrlData = new ListBoxBehaviorData();
                ListBoxExData.Add(ctrl, ctrlData);
            }

            // Overwritten on each press so every drag measures distance from its own starting
            // point.
            ctrlData.DragStart = e.GetPosition(null);
        }
    }
}
