namespace Selmerel.IDE
{
    /// <summary>
    /// Contract to provide the ability to option to find and replace in the selected IDocument window.
    /// </summary>
    public interface ISupportsFindReplace
    {
        /// <summary>
        /// Opens find and replace in the document.
        /// </summary>
        void FindReplace();
    }
}
