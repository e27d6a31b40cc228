using System.Globalization;

namespace Days.ClientApplication
{
    /// <summary>
    /// Switches the culture of the client's resource strings and tells the views that show dates
    /// (calendar, detail list, timeline) so they can format them anew.
    /// </summary>
    public static class CultureResources
    {
        public delegate void DateChangeCultureInfo(CultureInfo info);

        /// <summary>
        /// Called with the new culture after ChangeCulture has changed it.
        /// </summary>
        public static event DateChangeCultureInfo UpdateCultureInfo;

        /// <summary>
        /// Sets Resources.Culture; listeners are called only when the culture really changes.
        /// </summary>
        public static void ChangeCulture(CultureInfo culture)
        {
            CultureInfo old = Properties.Resources.Culture;
            Properties.Resources.Culture = culture;
            if (!Equals(old, culture))
                UpdateCultureInfo?.Invoke(culture);
        }
    }
}
