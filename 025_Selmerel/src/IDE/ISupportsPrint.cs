namespace Selmerel.IDE
{
    /// <summary>
    /// Defines the contract for a module that supports printing a document.
    /// </summary>
    public interface ISupportsPrint
    {
        /// <summary>
        /// Displays the UI for print configuration (page setup).
        /// </summary>
        void PageSetup(); 

        /// <summary>
        /// Prints the active module.
        /// </summary>
        /// <param name="showDialog">True to ask for confirmation with a printer settings dialog. False otherwise.</param>
        void Print(bool showDialog);
    }
}
