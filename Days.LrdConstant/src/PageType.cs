/*
 * Settings page kinds: Non = 0, then Generic through Performance at 8.
 */
namespace Days.LrdConstant
{
	public enum PageType
	{
		Non,
		Generic,
		View,
		Preview,
		Import,
        WatchFolder,
        Tag,
        SnsAlbum,
		Performance
	}
}
