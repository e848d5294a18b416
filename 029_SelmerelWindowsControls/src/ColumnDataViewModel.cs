namespace Selmerel.WindowsControls
{
    /// <summary>
    /// Row of the column names grid.
    /// </summary>
    public class ColumnDataViewModel
    {
        /// <summary>
        /// Bound by name from the "ColumnName" grid column; renaming breaks the binding.
        /// </summary>
        public string ColumnName { get; set; }
    }
}
