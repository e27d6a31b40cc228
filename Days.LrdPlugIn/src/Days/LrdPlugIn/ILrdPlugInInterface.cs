/*
 * Declares the descriptive contract a plug-in exposes: names, a type code, description, icon,
 * vendor, version and a capability value held in a long.
 */
namespace Days.LrdPlugIn
{

    public interface ILrdPlugInInterface
    {
        string GetValidPlugIn();
        string GetPlugInName();
        string GetPlugInMatchedName();
        int GetPlugInType();
        string GetPlugInDescription();
        System.Windows.Media.ImageSource GetPlugInIconSource();
        string GetPlugInVenderName();
        string GetPlugInVersionInfo();
        long GetCapabilities();
    }
}
