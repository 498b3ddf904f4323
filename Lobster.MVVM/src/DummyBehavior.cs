using System.Windows;

namespace Lobster.MVVM
    {
    //
    // W nadziei, że tymczasowo rozwiąże probemy z dziedziczącą się wartością DataContext
    // z Menu zawierającego TextBoks do zmiany nazwy item'u, co powoduje, że po każdej zmianie wartości
    // w poszukiwaniu odpowiedniego menu tworzone jest menu w menu, które jest żYWE i naliczane jest ZA KAŻDYM RAZEM na nowo
    //
    public class DummyBehavior
        {
        /// <summary>
        /// Setting this attached string property only runs DummyChanged.
        /// </summary>
        public static readonly DependencyProperty DummyProperty =
            DependencyProperty.RegisterAttached("Dummy",
                typeof(string),
                typeof(DummyBehavior),
                new UIPropertyMetadata(DummyChanged));

        public static string GetDummy(DependencyObject obj)
            {
            return ((string) obj.GetValue(DummyProperty));
            }

        public static void SetDummy(DependencyObject obj, string value)
            {
            obj.SetValue(DummyProperty, value);
            }

        private static void DummyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
            {
            // The cast and the string read have no effect, so any value can be set.
            DependencyObject elm = sender as DependencyObject;
            if (elm != null)
                {
                string val = e.NewValue as string;
                }
            }
        }
    }
