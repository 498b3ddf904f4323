/*
 * Turns a left-button drag on the associated element into a command call. A preview button press
 * records the start point, and each later preview mouse move with the button held checks whether
 * the pointer has moved past the system drag distance. Once it has, the nearest TextBlock at or
 * above the element under the pointer is passed to the FileDrag command. Nothing is hooked when
 * the associated object is not a FrameworkElement, and nothing runs when FileDrag is null or no
 * TextBlock is found.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;
using System.Windows.Media;

namespace Lobster.MVVM
    {
    public class FileDragBehavior : Behavior<DependencyObject>
        {
        /// <summary>
        /// Press position from the last preview left-button down, in the same GetPosition(null)
        /// coordinates that MouseMove compares against.
        /// </summary>
        Point DragStart;

        public static readonly DependencyProperty FileDragProperty =
            DependencyProperty.Register("FileDrag", typeof(ICommand), typeof(FileDragBehavior));

        public ICommand FileDrag
            {
            get { return (ICommand) GetValue(FileDragProperty); }
            set { SetValue(FileDragProperty, value); }
            }

        protected override void OnAttached()
            {
            base.OnAttached();
            FrameworkElement elm = AssociatedObject as FrameworkElement;
            if (elm == null)
                return;

            elm.PreviewMouseLeftButtonDown += MouseLeftButtonDown;
            elm.PreviewMouseMove += MouseMove;
            }

        protected override void OnDetaching()
            {
            base.OnDetaching();
            FrameworkElement elm = AssociatedObject as FrameworkElement;
            if (elm == null)
                return;

            elm.PreviewMouseLeftButtonDown -= MouseLeftButtonDown;
            elm.PreviewMouseMove -= MouseMove;
            }

        /// <summary>
        /// Walks up the visual tree from current, itself included, and returns the first node of
        /// type T, or null once the root has been passed without a match.
        /// </summary>
        private static T FindAnchestor<T>(DependencyObject current) where T : DependencyObject
            {
            do
                {
                if (current is T)
                    {
                    return (T) current;
                    }
                current = VisualTreeHelper.GetParent(current);
                }
            while (current != null);
            return null;
            }

        void MouseMove(object sender, MouseEventArgs e)
            {
            FrameworkElement elm = sender as FrameworkElement;
            if (elm == null)
                return;

            Point mousePos = e.GetPosition(null);
            Vector diff = DragStart - mousePos;

            if (e.LeftButton == MouseButtonState.Pressed)
                {
                // Either axis alone past its system minimum is enough; with a 4-pixel minimum, a
                // move of 5 pixels sideways and 0 down starts the drag.
                if (Math.Abs(diff.X) > SystemParameters.MinimumHorizontalDragDistance ||
                    Math.Abs(diff.Y) > SystemParameters.MinimumVerticalDragDistance)
                    {

                    ICommand com = FileDrag;
                    if (com == null)
                        return;

                    TextBlock lstItem = FindAnchestor<TextBlock>((DependencyObject) e.OriginalSource);
                    if (lstItem == null)
                        return;

                    com.Execute(lstItem);
                    }
                }
            }

        void MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
            {
            FrameworkElement elm = sender as FrameworkElement;
            if (elm == null)
                return;

            DragStart = e.GetPosition(null);
            }
        }
    }
