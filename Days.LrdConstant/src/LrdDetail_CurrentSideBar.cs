/*
 * Gives each sidebar context its own bit, from System 0x1 to IndevelopmentArchive 0x8000, with
 * unKnown at 0, so values can be ORed; for example, Library | Trash = 0x12. The enum lacks
 * [Flags], so ToString on a combination prints the number, 18.
 */
namespace Days.LrdConstant
{
    public enum LrdDetail_CurrentSideBar
    {
        unKnown = 0x00000000,
        System = 0x00000001,
        Library = 0x00000002,
        Duplicate = 0x00000004,
        VideoEdit = 0x00000008,
        Trash = 0x00000010,
		Import = 0x00000020,
        Dlg = 0x00000040,
        View = 0x00000080,
        Time = 0x00000100,
        Favorite = 0x00000200,
        Nav = 0x00000400,
        Thum = 0x00000800,
        Search = 0x00001000,
        Project = 0x00002000,
        ProjectForRelink = 0x00004000,
        IndevelopmentArchive = 0x00008000
    }
}
