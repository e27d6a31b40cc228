/*
 * Bindable information entry with a date section text, a title and a link URL, each a dependency
 * property defaulting to an empty string. It also carries a plain datetime field that is not a
 * dependency property and so raises no change notification.
 */
using System;
using System.Windows;

namespace Days.ClientApplication
{
    public class LrdInformationInfo : DependencyObject
    {
        public DateTimeOffset datetime;

        /// <summary>
        /// The registered names match the CLR wrappers, so bindings by name reach the same values.
        /// </summary>
        public static readonly DependencyProperty Date_SectionProperty = DependencyProperty.Register("Date_Section", typeof(string), typeof(LrdInformationInfo), new PropertyMetadata(string.Empty));
        public string Date_Section
        {
            get { return (string)GetValue(Date_SectionProperty); }
            set { SetValue(Date_SectionProperty, value); }
        }

        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register("Title", typeof(string), typeof(LrdInformationInfo), new PropertyMetadata(string.Empty));
        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public static readonly DependencyProperty LinkURLProperty = DependencyProperty.Register("LinkURL", typeof(string), typeof(LrdInformationInfo), new PropertyMetadata(string.Empty));
        public string LinkURL
        {
            get { return (string)GetValue(LinkURLProperty); }
            set { SetValue(LinkURLProperty, value); }
        }
    }
}
