namespace Selmerel.IDE
{
    /// <summary>
    /// Adds supports to copy an item. There must be some way to retrieve this item, probably a 
    /// SelectedObject property.
    /// </summary>
    public interface ISupportsCopy
    {
        /// <summary>
        /// Returns true if there will be something to copy, 
        /// </summary>
        bool CanCopy { get; }
        /// <summary>
        /// Copies the selected object.
        /// </summary>
        void Copy(); 
    }
}
