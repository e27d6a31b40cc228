/*
 * Colour choices for clips, where Default is 0 and the later names count up from 1 in order.
 */
namespace CYLAREX.EDIUS.Hub.Models
{

    public enum ClipColor
    {
        Default = 0,
        LightOrange,
        LightYellow,
        LightRed,
        LightGreen,
        LightBlue,
        LightPurple,
        Gray,
        Orange,
        Yellow,
        Red,
        Green,
        Blue,
        Purple,
        Black
    }


}
