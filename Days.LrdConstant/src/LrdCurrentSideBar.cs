/*
 * Sidebar items numbered 0 (All) to 14 in declared order; Null is an ordinary member with value
 * 10, not an absent value.
 */
namespace Days.LrdConstant
{
    public enum LrdCurrentSideBar
    {
	    All,
	    Favorite,
	    Trash,
	    Album,
	    Smart,
	    ImportLog,
	    Offline,
	    FileSystem,
        Duplicate,
        VideoEdit,
        Null,
        Tagging,
        Search,
        eAudio,
        SUB_SIDEBAR_ID_PROJECTFOLDER,
    }

}
