/*
 * Margin choice None, row-wise or column-wise; underscores in member names become spaces in the
 * EnumDescription labels.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
    public enum MarginType
    {
        [EnumDescription("None")]
        None,
        [EnumDescription("Row Wise")]
        Row_Wise,
        [EnumDescription("Column Wise")]
        Column_Wise

    }
}
