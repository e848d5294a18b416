namespace Selmerel.IDE
{
    /// <summary>
    /// Provides the ability to paste data from a clipboard.
    /// </summary>
    public interface ISupportsOpenFromClipBoard
    {
        /// <summary>
        /// Returns whether the clipboard has a file path or file link.
        /// </summary>
        bool CanOpenFromClipBoard { get; }
    }
}
