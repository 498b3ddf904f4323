using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;

namespace Lobster.MVVM
    {
    //
    // Przewija ListView tak, by zaznaczony element by³ widoczny.
    //
    public class ListViewEnsureVisibleBehavior : Behavior<DependencyObject>
        {
        /// <summary>
        /// Only a ListView is handled; on any other object the behaviour does nothing.
        /// </summary>
        protected override void OnAttached()
            {
            base.OnAttached();
            var listView = AssociatedObject as ListView;
            if (listView == null)
                return;
            // There is no OnDetaching, so the handler stays subscribed after the behaviour is
            // detached.
            listView.SelectionChanged += OnSelectionChanged;
            }

        static void OnSelectionChanged(object o, SelectionChangedEventArgs e)
            {
            if (!(o is ListView))
                return;
            ListView lv = (ListView) o;
            // When the selection is cleared, the SelectedItem is null and no scrolling happens.
            if (lv.SelectedItem != null)
                {
                lv.ScrollIntoView(lv.SelectedItem);
                }
            }
        }
    }
