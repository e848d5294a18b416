namespace Selmerel.Transfer
{
    /// <summary>
    /// Marks a layout whose records form a tree (nested objects and collections) rather than flat rows.
    /// </summary>
    public interface ITreeLayout
    {
    }
}
