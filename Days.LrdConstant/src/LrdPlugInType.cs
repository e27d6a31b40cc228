/*
 * Combinable plug-in kind bits, such as UpLoader | DownLoader = 0x03; PLUGIN_TYPE_SNSALBUM takes
 * the next bit, 0x20.
 */
namespace Days.LrdConstant
{
    using System;
    [FlagsAttribute]
    public enum LrdPlugInType
    {
	    UpLoader = 0x00000001,
	    DownLoader = 0x00000002,
        Browse = 0x00000004,
        Reference = 0x00000008,
        MultiUser = 0x00000010,
        PLUGIN_TYPE_SNSALBUM = 0x00000020,
    }

}
