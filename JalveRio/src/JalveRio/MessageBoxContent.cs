using System.Windows;

namespace Days.JalveRio
{
    /// <summary>
    /// What an LrdMessageBox shows when it is built from one object: caption, bold title,
    /// description, an optional link line (linkDesc opening linkURL), the icon and the buttons.
    /// </summary>
    public class MessageBoxContent
    {
        public string caption;
        public string title;
        public string desc;
        public string linkDesc;
        public string linkURL;
        public System.Drawing.Icon img;
        public MessageBoxButton button = MessageBoxButton.OK;
    }
}
