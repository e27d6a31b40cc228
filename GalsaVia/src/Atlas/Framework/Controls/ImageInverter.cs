/*
 * Declares a nullable attached IsInverted flag that descendants inherit from their ancestors
 * unless they set it locally; null is the default.
 */
using System.Windows;

namespace Atlas.Framework.Controls
{
    public static class ImageInverter
    {
        public static void SetIsInverted(UIElement element, bool? value)
        {
            element.SetValue(IsInvertedProperty, value);
        }

        public static bool? GetIsInverted(UIElement element)
        {
            return (bool?)element.GetValue(IsInvertedProperty);
        }

        /// <summary>
        /// InvertableItem adds another owner to this same property, so both classes read and write
        /// one shared value.
        /// </summary>
        public static readonly DependencyProperty IsInvertedProperty =
            DependencyProperty.RegisterAttached("IsInverted", 
                typeof(bool?), 
                typeof(ImageInverter), 
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits));
    }
}
