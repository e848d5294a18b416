namespace Selmerel.IDE
{
    /// <summary>
    /// Defines the contract for a document window content control that hosts a document.
    /// </summary>
    public interface IDocumentWindowControl
    {
        /// <summary>
        /// Gets the actual user control of the document window.
        /// </summary>
        IDocumentWindowContentControl DocumentWindow { get; set; }

    }
}
