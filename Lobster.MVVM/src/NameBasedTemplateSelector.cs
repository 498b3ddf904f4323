namespace Lobster.MVVM
{
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Markup;

    /// <summary>
    /// Helper for binding the template of a control to a name of the item. 
    /// </summary>
    [ContentProperty("Templates")]
    public class NameBasedTemplateSelector : DataTemplateSelector
    {
        List<NamedTemplate> templates;

        public NameBasedTemplateSelector()
        {
            templates = new List<NamedTemplate>();
        }

        /// <summary>
        /// Returns null when the item has no template name or no entry matches, letting WPF fall
        /// back to its default template choice.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Item must provide a template name.
            var i = item as ITemplateNameProvider;
            if (i == null)
                return null;

            // Iterate over all templates and return the one with the matching template name.
            foreach (var m in this.Templates)
            {
                // Case-sensitive ordinal match; with duplicate names the first entry in the list
                // wins.
                if (m.Name == i.TemplateName)
                    return m.DataTemplate;
            }

            return null;
        }

        /// <summary>
        /// Get-only list so XAML can add NamedTemplate children through the ContentProperty without
        /// replacing the collection.
        /// </summary>
        public List<NamedTemplate> Templates
        {
            get
            {
                return templates;
            }
        }
    }

    /// <summary>
    /// The template can be written directly as the element's content in XAML.
    /// </summary>
    [ContentProperty("DataTemplate")]
    public class NamedTemplate
    {
        public string Name { get; set; }

        public DataTemplate DataTemplate { get; set; }
    }
}
