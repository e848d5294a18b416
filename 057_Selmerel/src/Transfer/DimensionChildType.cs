/*
 * Two-valued choice between Child and Parent for a dimension.
 */
namespace Selmerel.Transfer
{
    public enum DimensionChildType
    {
        Child,
        Parent
    }
}
