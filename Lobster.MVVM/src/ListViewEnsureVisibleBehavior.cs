/*
 * Keeps a ListView's selected item scrolled into view: whenever the selection changes and
 * something is selected, the list scrolls to that item. Attaching to anything other than a
 * ListView hooks nothing, so the behavior has no effect there.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;

namespace Lobster.MVVM
    {
    //
    // Przewija ListView tak, by zaznaczony element był widoczny.
    //
    public class ListViewEnsureVisibleBehavior : Behavior<DependencyObject>
        {
        protected override void OnAttached()
            {
            base.OnAttached();
            var listView = AssociatedObject as ListView;
            if (listView == null)
                return;
            // OnDetaching unsubscribes it again.
            listView.SelectionChanged += OnSelectionChanged;
            }

        protected override void OnDetaching()
            {
            var listView = AssociatedObject as ListView;
            if (listView != null)
                listView.SelectionChanged -= OnSelectionChanged;
            base.OnDetaching();
            }

        /// <summary>
        /// A cleared selection, where SelectedItem is null, leaves the scroll position unchanged.
        /// </summary>
        static void OnSelectionChanged(object o, SelectionChangedEventArgs e)
            {
            if (!(o is ListView))
                return;
            ListView lv = (ListView) o;
            if (lv.SelectedItem != null)
                {
                lv.ScrollIntoView(lv.SelectedItem);
                }
            }
        }
    }
