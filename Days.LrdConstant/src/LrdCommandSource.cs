/*
 * Records where a command came from, with implicit values from Image = 0 to Touch = 5.
 */
namespace Days.LrdConstant
{
    public enum LrdCommandSource
    {
        Image,
        Menu,
        Preview,
        Other,
        Key,
        Touch
    }
}
