/*
 * Attached SelectedItem property for a TreeView, bound two-way by default, that reports the tree's
 * selection back to the binding. Setting the property does not select anything in the tree; a
 * non-null value hooks the tree's SelectedItemChanged event and null unhooks it. The hooked
 * handler then writes each new selection into the property.
 */
using System.Windows;
using System.Windows.Controls;

using Lobster.Components;
using Lobster.Components.Collections;

namespace Lobster.MVVM
    {
    public class TreeViewBehavior
        {
        public static readonly DependencyProperty SelectedItemProperty =
             DependencyProperty.RegisterAttached("SelectedItem", typeof(object), typeof(TreeViewBehavior),
             new FrameworkPropertyMetadata(null,
                      new PropertyChangedCallback(SelectedItemChanged)) { BindsTwoWayByDefault = true });

        public static object GetSelectedItem(DependencyObject obj)
            {
            return obj.GetValue(SelectedItemProperty);
            }

        public static void SetSelectedItem(DependencyObject obj, object value)
            {
            obj.SetValue(SelectedItemProperty, value);
            }

        private static void SelectedItemChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
            {
            TreeView treeView = sender as TreeView;
            if (treeView != null)
                {
                // Because the default is null, a binding whose first value is null raises no
                // change and hooks nothing, so the selection is only reported once a non-null
                // value has arrived.
                if (e.NewValue != null)
                    {
                    treeView.SelectedItemChanged += OnTreeViewSelectedItemChanged;
                    }
                else
                    {
                    treeView.SelectedItemChanged -= OnTreeViewSelectedItemChanged;
                    }
                }
            }

        /// <summary>
        /// Writes the tree's new selection into the property, and so back to a two-way binding.
        /// </summary>
        private static void OnTreeViewSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
            {
            SetSelectedItem((DependencyObject) sender, e.NewValue);
            }
        }

    }
