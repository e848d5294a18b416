namespace Selmerel.IDE
{
    /// <summary>
    /// Defines the contract for a module that supports printing and print preview.
    /// </summary>
    public interface ISupportsPrintAndPreview : ISupportsPrint
    {
        /// <summary>
        /// Previews the printing of the active module.
        /// </summary>
        void PrintPreview();
    }
}
