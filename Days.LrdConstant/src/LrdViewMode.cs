/*
 * View layouts with explicit values 0 to 2: thumbnail, thumbnail with details, and event day.
 */
namespace Days.LrdConstant
{
    public enum LrdViewMode
    {
        modeThumbnail = 0,
        modeThumbnailDetail = 1,
        EventDay = 2
    }
}
