/*
 * Direction of normalization, row or column, with capitalized display labels.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
    public enum NormalizeAlong
    {
        [EnumDescription("Row")]
        row,
        [EnumDescription("Column")]
        column
    }
}
