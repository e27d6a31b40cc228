/*
 * Chooses the data template for each item by its runtime type: ComboboxContextForUpdateProp gets
 * UpdatePropTemplate, ColorMetaData gets ClassTemplate, and everything else gets StringTempalte.
 */
using System.Windows;
using System.Windows.Controls;
using Days.JalveRio;

namespace Days.Converter
{
    public class UpdatePropColorSpaceSelector : DataTemplateSelector
    {
        public DataTemplate StringTempalte
        {
            get;
            set;
        }
        public DataTemplate UpdatePropTemplate
        {
            get;
            set;
        }
        public DataTemplate ClassTemplate
        {
            get;
            set;
        }
        /// <summary>
        /// The type checks run in order and the first match wins. An item that matches neither
        /// type, including a null item, falls through to StringTempalte.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item is ComboboxContextForUpdateProp)
            {
                return UpdatePropTemplate;
            }
            else if(item is ColorMetaData)
            {
                return ClassTemplate;
            }
            return StringTempalte;    
        }
    }
}
