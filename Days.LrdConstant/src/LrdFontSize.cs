/*
 * Font sizes stored as enum values, 16 for property titles and 14 for property text; cast to int
 * to use them as sizes.
 */
namespace Days.LrdConstant
{
    public enum LrdFontSize
    {
        PropertiesTitle = 16,
        PropertiesFont = 14,
    }
}
