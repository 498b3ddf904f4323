namespace Lobster.MVVM
{
    using System.Windows;
    using System.Windows.Controls;

    public class DataGridBehaviors
    {
        public static readonly DependencyProperty EndEditingProperty = DependencyProperty.RegisterAttached("EndEditing", typeof(bool), typeof(DataGridBehaviors), new PropertyMetadata(EndEditingChanged));

        public static void SetEndEditing(DependencyObject obj, bool a)
        {
            obj.SetValue(EndEditingProperty, a);
        }

        public static bool GetEndEditing(DependencyObject obj)
        {
            return (bool)obj.GetValue(EndEditingProperty);
        }

        /// <summary>
        /// Fires on every change of the attached value, true or false, so toggling the bound flag
        /// is what triggers ending the edit.
        /// </summary>
        private static void EndEditingChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var g = sender as DataGrid;
            if (g == null)
                return;

            // The first commit ends a cell edit and the second the row edit, so the grid leaves edit
            // mode with the user's changes kept, whatever state the current cell or row was in.
            g.CommitEdit();
            g.CommitEdit();
        }
    }
}
