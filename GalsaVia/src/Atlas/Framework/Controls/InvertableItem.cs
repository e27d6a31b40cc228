/*
 * Offers the inheritable IsInverted flag from ImageInverter under a second class name.
 */
using System.Windows;

namespace Atlas.Framework.Controls
{
    public static class InvertableItem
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
        /// AddOwner returns the existing identifier, so this field is
        /// ImageInverter.IsInvertedProperty, now also owned by FrameworkElement; a value set
        /// through either class is read by both.
        /// </summary>
        public static readonly DependencyProperty IsInvertedProperty =
            ImageInverter.IsInvertedProperty.AddOwner(typeof(FrameworkElement),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits));
    }
}
