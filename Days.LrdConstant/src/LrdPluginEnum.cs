/*
 * Names the plug-in description fields as enum keys, numbered implicitly from 0 with DllName
 * first, so appending keeps existing values stable.
 */
namespace Days.LrdConstant
{
    using System.Xml.Serialization;

    // PlugInConfigurationと対になっているので連動してください。
    public enum LrdPluginEnum
    {
        DllName,
        Match,
        Type,
        Name,
        PlugInType,
        Descript,
        Icon,
        Vender,
        Version,
        IsDownLoad,
        Capabilities,
        IsLoggedIn,
    }
}
