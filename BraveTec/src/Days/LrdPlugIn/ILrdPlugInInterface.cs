/*
 * Declares the queries a plug-in answers to describe itself: names, a type code, description, WPF
 * icon image, vendor, version and a capability value.
 */
using System.Windows.Media;

namespace Days.LrdPlugIn
{
    public interface ILrdPlugInInterface
    {
        string GetValidPlugIn();
        string GetPlugInName();
        string GetPlugInMatchedName();
        int GetPlugInType();
        string GetPlugInDescription();

        ImageSource GetPlugInIconSource();
        string GetPlugInVenderName();
        string GetPlugInVersionInfo();
        long GetCapabilities();
    }
}
