namespace Selmerel.Transfer
{
    /// <summary>
    /// Marks a source whose records can be anchored to the top of the document instance.
    /// </summary>
    public interface ISupportsAnchorToTop
    {
    }
}
