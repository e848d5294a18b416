namespace Selmerel.IDE
{
    /// <summary>
    /// Interface to provide support for UndoRedo operations in IDocumentWindow's and their Contexts
    /// </summary>
    public interface ISupportsUndoRedo
    {
        /// <summary>
        /// Check CanUndo or CanRedo before calling Undo or Redo.
        /// </summary>
        bool CanUndo { get; }
        bool CanRedo { get; }
        /// <summary>
        /// commandCount steps back several commands at once, for example when an entry deeper in
        /// the undo list is picked.
        /// </summary>
        void Undo(int commandCount = 1);
        void Redo(int commandCount = 1);
    }
}
