/*
 * Nine join kinds: inner and outer joins, then complement and simple lookup variants; Inner is 0.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Monarch
{
    public enum JoinType
    {
        Inner,
        LeftOuter,
        RightOuter,
        FullOuter,
        LeftComplement,
        RightComplement,
        LeftSimpleLookup,
        RightSimpleLookup, 
        InnerComplement,
    }
}
