/*
 * A search position that adds a column index to the row index kept in the base Index.
 */
namespace Selmerel.WindowsControls
{
    internal class GridSearchPosition : SearchPosition
    {
        public GridSearchPosition(int rowIndex, int columnIndex) : base(rowIndex)
        {
            ColumnIndex = columnIndex;
        }

        public int ColumnIndex { get; set; }
    }
}
