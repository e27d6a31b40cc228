/*
 * Picks an item's icon template from the enclosing album expander: the storyboard image when its
 * view model is a storyboard type, else the album image.
 */
using System.Windows;
using System.Windows.Controls;
using Days.Tools;
namespace Days.JalveRio
{
    public class IconDataTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var expander = VirtualTreeTools.FindVisualParent<LrdAlbumExpander>(container);
            if (expander == null) return null;
            // A null view model counts as not a storyboard.
            if(expander.vm?.IsStoryboardType ?? false)
                return expander.TryFindResource("addSBImage") as DataTemplate;
            return expander.TryFindResource("addalbumImage") as DataTemplate;

        
        }
    }
}
