/*
 * Storage flags; ColumnStoredTable | RowStoredTable gives 3, and None is 0.
 */
namespace Selmerel.Core
{
    [Flags]
    public enum ColumnarTableTypes
    {
        None = 0,
        [EnumDescription("Column Stored Table")]
        ColumnStoredTable = 1,

        [EnumDescription("Row Stored Table")]
        RowStoredTable = 2
    }
}
