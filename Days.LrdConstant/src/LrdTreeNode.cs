/*
 * Tree root kinds: favorite 0, computer 1, device 2.
 */
namespace Days.LrdConstant
{
    public enum LrdTreeNode
    {
        favorite,
        computer,
        device
    }
}
