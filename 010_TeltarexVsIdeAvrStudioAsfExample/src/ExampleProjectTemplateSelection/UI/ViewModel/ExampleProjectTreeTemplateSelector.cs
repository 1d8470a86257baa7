using System.Windows;
using System.Windows.Controls;

namespace Teltarex.VsIde.AvrStudio.Asf.ExampleProject.ExampleProjectTemplateSelection.UI.ViewModel
{
    /// <summary>
    /// Template selection is performed here for tree
    /// </summary>
    public class ExampleProjectTreeTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Gets or sets all project template
        /// </summary>
        public DataTemplate AllProjectTemplate
        {
            get; set;
        }

        /// <summary>
        /// Gets or sets category template
        /// </summary>
        public DataTemplate CategoryTemplate
        {
            get; set;
        }

        /// <summary>
        /// Returns appropriate template for the data object being evaluated.
        /// </summary>
        /// <param name="item">The object for which the template is to be selected.</param>
        /// <param name="container">The container the item will be bound to.</param>
        /// <returns>The template object to be used to display the specified item.</returns>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Only the all-projects tab gets its own template; every other tab model, including an
            // unknown type or null, falls back to the category template.
            if (item is AllExampleProjectTabViewItemModel)
            {
                return this.AllProjectTemplate;
            }
            return this.CategoryTemplate;
        }
    }
}
