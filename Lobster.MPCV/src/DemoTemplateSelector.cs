/*
 * Picks a tab header template per item: items that are not a UIElementVM get no template, a view
 * model named exactly "+" gets SimpleTabHeader, and every other view model gets
 * CloseableTabHeader.
 */
using System.Windows;
using System.Windows.Controls;
using Lobster.MVVM;

namespace Lobster.MPCV
{                
    public class DemoTemplateSelector : DataTemplateSelector
    {
        public DataTemplate CloseableTabHeader
        {
            get;
            set;
        }        
        
        public DataTemplate SimpleTabHeader
        {
            get;
            set;
        }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            UIElementVM vm = item as UIElementVM;

            if (vm == null)
                return null;

            // The comparison is ordinal and case-sensitive, and a null DisplayName falls through
            // to the closeable header.
            if (vm.DisplayName == "+")
                return SimpleTabHeader;

            return CloseableTabHeader;
        }
    }
}
