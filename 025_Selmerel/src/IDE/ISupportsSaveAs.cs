namespace Selmerel.IDE
{
    /// <summary>
    /// Defines the contract for a document that supports a save operation.
    /// </summary>
    public interface ISupportsSaveAs : ISupportsSave
    {
        /// <summary>
        /// Saves the document as something else.
        /// </summary>
        bool SaveAs();
    }
}
