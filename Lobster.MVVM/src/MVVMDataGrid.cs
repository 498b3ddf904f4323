/*
 * DataGrid whose columns are generated from a bound collection of ColumnHeaderVM descriptors.
 * Setting ColumnsSource rebuilds the columns and hooks the collection and each descriptor's
 * PropertyChanged. After that, adding or removing a descriptor, or changing any of its properties,
 * clears and regenerates every column. A separate EnsureVisible property, when true, scrolls each
 * newly selected item into view.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Lobster.MVVM.VM;
using Lobster.MVVM.Converters;
using System.Collections.ObjectModel;

namespace Lobster.MVVM
{
    public class MVVMDataGrid : DataGrid
    {
        public ObservableCollection<ColumnHeaderVM> ColumnsSource
        {
            get { return (ObservableCollection<ColumnHeaderVM>)this.GetValue(ColumnsSourceProperty); }
            set { this.SetValue(ColumnsSourceProperty, value); }
        }

        /// <summary>
        /// The change callback runs when the whole collection is replaced, not only when it is
        /// edited, so replacing it also moves the event subscriptions.
        /// </summary>
        public static readonly DependencyProperty ColumnsSourceProperty =
            DependencyProperty.Register("ColumnsSource",
            typeof(ObservableCollection<ColumnHeaderVM>), typeof(MVVMDataGrid),
            new FrameworkPropertyMetadata(new PropertyChangedCallback(ColumnsSourceCallback)));


        /// <summary>
        /// Static callback required by the dependency-property system; it forwards to the instance
        /// overload and ignores senders that are not an MVVMDataGrid.
        /// </summary>
        private static void ColumnsSourceCallback(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            MVVMDataGrid dg = sender as MVVMDataGrid;
            if (dg == null)
                return;

            dg.ColumnsSourceCallback(e);
        }

        private void ColumnsSourceCallback(DependencyPropertyChangedEventArgs e)
        {
            // Unhooks the previous collection and its items so that, once replaced, they no longer
            // drive this grid's columns.
            if (e.OldValue is ObservableCollection<ColumnHeaderVM>)
            {
                var oldItems = (ObservableCollection<ColumnHeaderVM>)e.OldValue;
                oldItems.CollectionChanged -= new NotifyCollectionChangedEventHandler(HeaderItems_CollectionChanged);

                foreach (var hi in oldItems)
                {
                    if (hi != null)
                        hi.PropertyChanged -= new PropertyChangedEventHandler(hi_PropertyChanged);
                }
            }

            var newItems = e.NewValue as ObservableCollection<ColumnHeaderVM>;
            // Columns are rebuilt before the new collection is hooked; a null value leaves the
            // grid with no columns.
            UpdateColumns(newItems);
            if (newItems != null)
            {
                newItems.CollectionChanged += new NotifyCollectionChangedEventHandler(HeaderItems_CollectionChanged);

                foreach (var hi in newItems)
                {
                    if (hi != null)
                        hi.PropertyChanged += new PropertyChangedEventHandler(hi_PropertyChanged);
                }
            }
        }

        /// <summary>
        /// Any property change on any descriptor, e.g. toggling Enabled or renaming DisplayName,
        /// regenerates the whole column set rather than one column.
        /// </summary>
        private void hi_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateColumns(this.ColumnsSource);
        }

        private void HeaderItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                throw new NotImplementedException();
            }

            // Columns are rebuilt from the sender first. Removed descriptors then lose their
            // PropertyChanged handler and added ones gain it, so only descriptors in the
            // collection keep triggering rebuilds.
            UpdateColumns((ObservableCollection<ColumnHeaderVM>)sender);

            if (e.OldItems != null)
            {
                foreach (var item in e.OldItems)
                {
                    if (item != null)
                    {
                        ColumnHeaderVM hi = (ColumnHeaderVM)item;
                        hi.PropertyChanged -= new PropertyChangedEventHandler(hi_PropertyChanged);
                    }
                }
            }

            if (e.NewItems != null)
            {
                foreach (var item in e.NewItems)
                {
                    if (item != null)
                    {
                        ColumnHeaderVM hi = (ColumnHeaderVM)item;
                        hi.PropertyChanged += new PropertyChangedEventHandler(hi_PropertyChanged);
                    }
                }
            }
        }

        /// <summary>
        /// Clears and regenerates all columns in collection order, so column order follows
        /// descriptor order.
        /// </summary>
        private void UpdateColumns(ObservableCollection<ColumnHeaderVM> inCols)
        {
            this.Columns.Clear();

            if (inCols == null)
            {
                return;
            }

            foreach (var hi in inCols)
            {
                if (hi.Enabled)
                {

                    // A descriptor produces a column only when it is Enabled and has a
                    // SourceProperty. The IconProperty null check then picks exactly one of the
                    // two column kinds.
                    if (hi.SourceProperty != null && hi.IconProperty == null)
                        AddSimpleRow(hi);

                    if (hi.SourceProperty != null && hi.IconProperty != null)
                        AddIconAndTextRow(hi);
                }
            }
        }

        /// <summary>
        /// Builds a text column headed by DisplayName and bound one-way to SourceProperty.
        /// </summary>
        private void AddSimpleRow(ColumnHeaderVM hi)
        {
            DataGridTextColumn dgTextCol = new DataGridTextColumn();
            dgTextCol.Header = hi.DisplayName;
            dgTextCol.Binding = CreatePropertyBinding(hi.SourceProperty, hi.ItemType);

            // Memory sizes are right-aligned so their digits line up. The style applies only to
            // the display element, not to the editing element.
            if (hi.ItemType == ColumnHeaderVM.Type.MemSize)
            {
                Style elementStyle = new Style();
                Setter s = new Setter();
                s.Property = TextBlock.HorizontalAlignmentProperty;
                s.Value = HorizontalAlignment.Right;

                elementStyle.Setters.Add(s);

                dgTextCol.ElementStyle = elementStyle;
            }

            this.Columns.Add(dgTextCol);
        }

        /// <summary>
        /// The cell template is a horizontal StackPanel with an Image bound to IconProperty
        /// followed by a Label bound to SourceProperty.
        /// </summary>
        private void AddIconAndTextRow(ColumnHeaderVM hi)
        {
            var dgTemplateCol = new DataGridTemplateColumn();
            dgTemplateCol.Header = hi.DisplayName;

            FrameworkElementFactory stackPanelElement = new FrameworkElementFactory(typeof(StackPanel));
            stackPanelElement.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);

            //
            // Add Image
            //
            var imageElement = new FrameworkElementFactory(typeof(Image));

            // The icon is bound as Type.Standard so the memory-size converter never touches the
            // image source, whatever the column's ItemType.
            var imgBinding = CreatePropertyBinding(hi.IconProperty, ColumnHeaderVM.Type.Standard);
            
            imageElement.SetBinding(Image.SourceProperty, imgBinding);
            stackPanelElement.AppendChild(imageElement);

            //
            // Add Text
            //
            FrameworkElementFactory textBlockElement = new FrameworkElementFactory(typeof(Label));
            textBlockElement.SetBinding(Label.ContentProperty, CreatePropertyBinding(hi.SourceProperty, hi.ItemType));
            stackPanelElement.AppendChild(textBlockElement);
            DataTemplate finalCellTemplate = new DataTemplate();
            finalCellTemplate.VisualTree = stackPanelElement;

            //
            // Add to Columns
            //
            dgTemplateCol.CellTemplate = finalCellTemplate;
            // A template column has no binding to sort by, so SortMemberPath makes it sortable;
            // sorting uses the raw property value, not the converted text.
            dgTemplateCol.SortMemberPath = hi.SourceProperty;
            this.Columns.Add(dgTemplateCol);
        }      

        /// <summary>
        /// Returns a one-way binding on the given path and attaches a new MemorySizeConverter only
        /// for MemSize items.
        /// </summary>
        private static BindingBase CreatePropertyBinding(string propName, ColumnHeaderVM.Type itemType)
        {
            Binding binding = new Binding();
            binding.Path = new PropertyPath(propName);
            binding.Mode = BindingMode.OneWay;

            if (itemType == ColumnHeaderVM.Type.MemSize)
            {
                binding.Converter = new MemorySizeConverter();
            }

            return binding;
        }

        /// <summary>
        /// Toggling EnsureVisible adds or removes the static OnSelectionChanged handler on this
        /// grid's SelectionChanged event.
        /// </summary>
        public static readonly DependencyProperty EnsureVisibleProperty =
            DependencyProperty.Register("EnsureVisible", typeof(bool), typeof(MVVMDataGrid), new UIPropertyMetadata(
                new PropertyChangedCallback(EnsureVisibleChanged)));

        public bool EnsureVisible
        {
            get { return (bool)this.GetValue(EnsureVisibleProperty); }
            set { this.SetValue(EnsureVisibleProperty, value); }
        }

        private static void EnsureVisibleChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            MVVMDataGrid st = target as MVVMDataGrid;
            if (st != null)
            {
                // The callback runs only when the value actually changes, so setting true again
                // does not add the handler twice.
                if ((bool)e.NewValue)
                {
                    st.SelectionChanged += new SelectionChangedEventHandler(OnSelectionChanged);
                }
                else
                {
                    st.SelectionChanged -= new SelectionChangedEventHandler(OnSelectionChanged);
                }
            }
        }

        /// <summary>
        /// Skips a null selection, e.g. after the selection is cleared, before scrolling the
        /// selected item into view.
        /// </summary>
        private static void OnSelectionChanged(object o, SelectionChangedEventArgs e)
        {
            MVVMDataGrid st = o as MVVMDataGrid;
            bool ensureVisible = st.EnsureVisible;
            if (ensureVisible && st.SelectedItem != null)
            {
                st.ScrollIntoView(st.SelectedItem);
            }
        }
    }
}
