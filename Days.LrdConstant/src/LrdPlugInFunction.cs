/*
 * Bit flags for plug-in operations, from Open 0x01 to Upload 0x20; for example, Open | Close =
 * 0x03.
 */
namespace Days.LrdConstant
{
    using System;
    [FlagsAttribute]
    public enum LrdPlugInFunction
    {
	    Open = 0x00000001,
	    Close = 0x00000002,
	    Thread = 0x00000004,
	    ChangeProperty = 0x00000008,
	    Download	= 0x00000010,
	    Upload	= 0x00000020
    }

}
