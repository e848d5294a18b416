/*
 * Five link styles; ShapeLink is the zero default value.
 */
namespace Selmerel.TransferControls
{
    public enum LinkStyle
    {
        ShapeLink,
        MapLink,
        UserAnchorLink,
        AutoAnchorLink,
        ExpressionLink
    }
}
