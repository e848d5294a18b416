/*
 * SearchPosition holds the item index a find starts from. CellDetails reports a match in a
 * DataRowView, and its Index is the position of the matching value in that row's item array.
 */
namespace Selmerel.WindowsControls
{
    /// <summary>
    /// Position to search from
    /// </summary>
    public class SearchPosition
    {
        public SearchPosition(int index)
        {
            Index = index;
        }

        public int Index { get; set; }
    }
    
    /// <summary>
    /// Cell Details
    /// </summary>
    public struct CellDetails
    {
        public System.Data.DataRowView Drv { get; }
        
        public int Index { get; }

        public CellDetails(System.Data.DataRowView item , int index)
        {
            Drv      = item;
            Index    = index;
        }
    }
}
