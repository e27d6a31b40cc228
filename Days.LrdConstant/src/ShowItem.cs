/*
 * Bit flags choosing which media kinds to show, combinable by OR.
 */
namespace Days.LrdConstant
{
    public enum showItem
    {
        noCondition = 0,
        ShowPhotos = 1,
        ShowMovie = 2,
        ShowAudio = 4,
        /// <summary>
        /// Combined value is 7, with all three flags set.
        /// </summary>
        ShowAll = ShowPhotos | ShowMovie | ShowAudio,
    }
}
