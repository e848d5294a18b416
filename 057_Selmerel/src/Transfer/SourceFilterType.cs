/*
 * Source filter modes, each with EnumDescription display text; OneForEachSourceItem is zero and
 * the default.
 */
using Selmerel.Core;


namespace Selmerel.Transfer
{
    public enum SourceFilterType
    {
        [EnumDescription("One for each item")]
        OneForEachSourceItem,
        [EnumDescription("One for each distinct value")]
        OneForEachDistinctValue,
        [EnumDescription("First item")]
        OnlyFirstItem
    }
}
