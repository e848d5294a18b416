namespace Selmerel.Core
{
    /// <summary>
    /// Interface for items that can be selected for an operation
    /// </summary>
    public interface ISelectableItem: IHasUniqueId
    {
        /// <summary>
        /// Overriding the ToString method
        /// </summary>
        /// <returns></returns>
        string ToString();
        
        /// <summary>
        /// State to check if the item is selected for any operation
        /// </summary>
        bool Selected { get; set; }
        
        /// <summary>
        /// Name of the item to be selected
        /// </summary>
        string Name { get; set; }
    }
}
