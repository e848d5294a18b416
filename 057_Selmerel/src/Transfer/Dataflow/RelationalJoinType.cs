/*
 * Four relational join kinds with fixed values 0 to 3, so Inner is the default value.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
    public enum RelationalJoinType
    {
        Inner = 0,
        [EnumDescription("Left Outer")]
        LeftOuter = 1,
        [EnumDescription("Right Outer")]
        RightOuter = 2,
        FullOuter = 3
    }
}
