using System.Windows;

namespace Lobster.MVVM
    {
    //
    // W nadziei, ¿e tymczasowo rozwi¹¿e probemy z dziedzicz¹c¹ siê wartoœci¹ DataContext
    // z Menu zawieraj¹cego TextBoks do zmiany nazwy item'u, co powoduje, ¿e po ka¿dej zmianie wartoœci
    // w poszukiwaniu odpowiedniego menu tworzone jest menu w menu, które jest ¿YWE i naliczane jest ZA KA¯DYM RAZEM na nowo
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
