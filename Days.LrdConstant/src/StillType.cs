/*
 * Still image formats from Bitmap = 0 to Tiff = 4.
 */
namespace Days.LrdConstant
{
    public enum StillType
    {
        StillTypeBitmap,
        StillTypeJpeg,
        StillTypeGif,
        StillTypePng,
        StillTypeTiff
    }
}
