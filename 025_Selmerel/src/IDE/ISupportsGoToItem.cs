namespace Selmerel.IDE
{
    /// <summary>
    /// Contract to provide the ability to goto a model item
    /// </summary>
    public interface ISupportsGoToItem
    {
        /// <summary>
        /// Jumps to the item with the given name.
        /// </summary>
        void GoToItem(string itemName);
    }
}
