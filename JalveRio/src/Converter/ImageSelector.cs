/*
 * Chooses a data template for an item shown inside a Button: BitmapImage items get the
 * PngImageTemplate resource and anything else gets XamlImageTemplate, both looked up from the
 * button.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Days.Tools;

namespace Days.Converter;

public class ImageSelector : DataTemplateSelector
{
    public override DataTemplate? SelectTemplate(object item, DependencyObject container)
    {
        // When the lookup finds no Button, null is returned, so WPF falls back to its default
        // template choice.
        if (VirtualTreeTools.FindVisualParent<Button>(container) is not { } button)
            return null;

        return item is BitmapImage
            ? button.TryFindResource("PngImageTemplate") as DataTemplate
            : button.TryFindResource("XamlImageTemplate") as DataTemplate;
    }
}
