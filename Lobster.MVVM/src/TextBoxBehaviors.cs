using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Data;

namespace Lobster.MVVM
{
    public class TextBoxBehaviors
    {
        // Using a DependencyProperty as the backing store for UpdateSourceOnEnter.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty UpdateSourceOnEnterProperty =
            DependencyProperty.RegisterAttached("UpdateSourceOnEnter", typeof(bool), typeof(TextBoxBehaviors), new FrameworkPropertyMetadata(
                new PropertyChangedCallback(UpdateSourceOnEnterChanged)));

        public static void SetUpdateSourceOnEnter(DependencyObject obj, bool value)
        {
            obj.SetValue(UpdateSourceOnEnterProperty, value);
        }
        public static bool GetUpdateSourceOnEnter(DependencyObject obj)
        {
            return (bool)obj.GetValue(UpdateSourceOnEnterProperty);
        }

        /// <summary>
        /// Hooks PreviewKeyDown on TextBoxes while the property is true, once; other elements are
        /// ignored.
        /// </summary>
        private static void UpdateSourceOnEnterChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            TextBox tb = sender as TextBox;
            if (tb != null)
            {
                tb.PreviewKeyDown -= new KeyEventHandler(OnKeyPressed);
                if ((bool)e.NewValue)
                    tb.PreviewKeyDown += new KeyEventHandler(OnKeyPressed);
            }
        }

        private static void OnKeyPressed(object sender, KeyEventArgs e)
        {
            TextBox tb = sender as TextBox;

            // Key.Return and Key.Enter are the same value. Enter pushes Text to the source at
            // once, for bindings that otherwise update later. Marking it handled keeps the key
            // from later KeyDown handlers.
            if (e.Key == Key.Return)
            {
                BindingExpression be = tb.GetBindingExpression(TextBox.TextProperty);
                // A Text that is not data-bound has nothing to update.
                if (be != null)
                    be.UpdateSource();
                e.Handled = true;
            }
        }
    }
}
