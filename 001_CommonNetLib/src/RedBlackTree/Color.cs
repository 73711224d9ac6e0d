/*
 * Two red-black tree node colours; RED is zero, the default.
 */
namespace RedBlackTree
{
    public enum Color
    {
        RED,
        BLACK
    }
}
