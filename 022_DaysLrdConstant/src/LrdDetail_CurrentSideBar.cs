namespace Days.LrdConstant
{
    /// <summary>
    /// Single-bit values so sidebar areas can be combined and tested as a mask; unKnown is 0 and
    /// matches no bit test.
    /// </summary>
    public enum LrdDetail_CurrentSideBar
    {
        unKnown = 0x00000000,
        System = 0x00000001,
        Library = 0x00000002,
        Duplicate = 0x00000004,
        VideoEdit = 0x00000008,
        Trash = 0x00000010,
		Import = 0x00000020
    }
}
