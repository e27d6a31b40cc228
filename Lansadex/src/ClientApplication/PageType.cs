/*
 * Declares page kinds with fixed integer values; Non is zero, the enum's default.
 */
namespace Days.ClientApplication
{
    public enum PageType
    {
        Non = 0,
        Generic = 1,
        View = 2,
        Preview = 3,
        Import = 4,
        WatchFolder = 5,
        Tag = 6,
        SnsAlbum = 7,
        Performance = 8,
    }

}
