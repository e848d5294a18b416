namespace Selmerel.WindowsControls
{
    /// <summary>
    /// Indicates type of node for which page is being displayed.
    /// </summary>
    public enum MultiSelectGridTypes
    {
        /// <summary>
        /// Kind of node whose multi-select page is shown.
        /// </summary>
        Table,
        Entity,
        Column
    }
}
