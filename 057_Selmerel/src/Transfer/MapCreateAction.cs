/*
 * Internal choice of how a map is created; None is zero and the default, and later members take
 * their ordinals from their position.
 */
namespace Selmerel.Transfer
{
    internal enum MapCreateAction
    {
        None,
        CreateNewElementAndAddMap,
        AddElementMap,
        CopyLayoutAndAutoMap,
        AutoMap,
        AddScopeMap,
        CreateNewChildAndMap,
        CreateNewReferencedAndMap,
        AddAnchorMap,
        CopyLayoutAndAutoMapAdditive
    }

}
