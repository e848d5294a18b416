/*
 * Picks the cell template for file browser grid rows. An item being edited gets the "EditTemplate"
 * resource and any other FileBrowserItemWPF gets "NormalTemplate". Other items fall back to the
 * default selection.
 */
using System.Windows;
using System.Windows.Controls;
using Selmerel.Localization;

namespace Selmerel.WindowsControls
{
    internal class GridViewCellTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // If the container is not a FrameworkElement, the result for file items is null.
            // FindResource throws when the key cannot be found from the container.
            FrameworkElement element = container as FrameworkElement;
            if (item is FileBrowserItemWPF fileBrowserItemWPF)
            {
                if (fileBrowserItemWPF.IsEditing)
                {
                    return element?.FindResource("EditTemplate") as DataTemplate;
                }
                else
                {
                    return element?.FindResource("NormalTemplate") as DataTemplate;
                }
            }
            return base.SelectTemplate(item, container);
        }
    }
}
