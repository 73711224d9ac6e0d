/*
 * Internal, since no access modifier is given; names kinds of node field assignment.
 */
namespace RedBlackTree
{
    enum NodeOperation
    {
        LeftAssigned,
        RightAssigned,
        ColorAssigned,
        ParentAssigned,
        ValueAssigned
    }
}
