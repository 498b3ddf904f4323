/*
 * TreeView that copies its read-only SelectedItem into the bindable SelectedItemVM property, so a
 * view model can follow the selection through a binding.
 */
using System.Windows;
using System.Windows.Controls;

namespace Lobster.MVVM
{
    public class MVVMTreeView : TreeView
    {
        public MVVMTreeView()
        {
        }

        public object SelectedItemVM
        {
            get { return GetValue(SelectedItemVMProperty); }
            set { SetValue(SelectedItemVMProperty, value); }
        }

        /// <summary>
        /// Binds two-way by default so the selection reaches the source. Setting SelectedItemVM
        /// from the source does not change the tree's selection.
        /// </summary>
        public static readonly DependencyProperty SelectedItemVMProperty =
            DependencyProperty.Register("SelectedItemVM", typeof(object), typeof(MVVMTreeView),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        protected override void OnSelectedItemChanged(RoutedPropertyChangedEventArgs<object> e)
        {
            base.OnSelectedItemChanged(e);
            SelectedItemVM = e.NewValue;
        }
    }
}
