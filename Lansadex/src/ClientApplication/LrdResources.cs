using System;
using System.Windows.Data;
using System.Windows.Markup;

namespace Days.ClientApplication
{
    /// <summary>
    /// The localized texts of the client's windows, for XAML (written from its callers, the setting
    /// window's title and page buttons): {local:LrdResources} gives the shared instance, and a
    /// binding path [CoreDaysEnum+LocalizedText,SETTING_GENERAL] reads the text named by the
    /// member (SETTING_GENERAL) from the client's string resources in the current resource
    /// culture; the first index names the enum the member belongs to. A text the resources lack
    /// reads as null.
    /// </summary>
    public class LrdResources : MarkupExtension
    {
        private static readonly LrdResources instance = new LrdResources();

        public string this[string enumType, string name]
        {
            get
            {
                return Properties.Resources.ResourceManager.GetString(name, Properties.Resources.Culture);
            }
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return instance;
        }
    }

    /// <summary>
    /// The binding the client's XAML takes its localized texts with, Source being LrdResources; a
    /// plain Binding under the client's name.
    /// </summary>
    public class LrdDynamicBinding : Binding
    {
    }
}
