/*
 * Element transforms: None, which is zero and the default, or Hide.
 */
namespace Selmerel.Transfer
{
    public enum MetaElementTransformType
    {
        None,
        Hide
    }
}
