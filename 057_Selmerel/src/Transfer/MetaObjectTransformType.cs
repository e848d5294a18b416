/*
 * Transforms for a meta object, covering flattening, routing, merging, picking an item, insertion
 * and masking; None is zero and the default.
 */
namespace Selmerel.Transfer
{
    public enum MetaObjectTransformType
    {
        None,
        Flatten,
        Route,
        RouteMultiple,
        Merge,
        Hide,
        FirstItem,
        LastItem,
        ItemAtIndex,
        IncomingConditional,
        InsertInBeginning,
        InsertInEnd,
        MaskField,
        CreateAsFlattenedAndSplit,
        MergeAsSplit,
        MergeChar,
        MergeNumeric,
    }
}
