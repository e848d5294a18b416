namespace Selmerel.IDE
{
    /// <summary>
    /// Adds supports to cut/copy/paste an item. There must be some way to retrieve this item, probably a 
    /// SelectedObject property or similar when using cut.
    /// </summary>
    public interface ISupportsCutCopyPaste : ISupportsCopy
    {
        /// <summary>
        /// True if the target is capable of performing a cut operation.
        /// </summary>
        bool CanCut { get; }
        /// <summary>
        /// True if the target is capable of performing a paste operation.
        /// </summary>
        bool CanPaste { get; }
		
		/// <summary>
		/// Delete and SelectAll have no capability flag besides CanDelete, so check CanDelete
		/// before Delete.
		/// </summary>
		bool CanDelete { get; }
        /// <summary>
        /// Cuts the selected object.
        /// </summary>
        void Cut();
        /// <summary>
        /// Pastes the previously cut/copied object.
        /// </summary>
        void Paste();
        /// <summary>
        /// Selects all applicable contents of the underlying object e.g. selecting all text in a textbox
        /// </summary>
        void SelectAll();
		
		/// <summary>
		/// Removes the selection, unlike Cut, which also copies it.
		/// </summary>
		void Delete();
    }
}
