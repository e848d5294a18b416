/*
 * Wraps an editor control as a document window: clipboard, undo/redo, find/replace, go-to-line,
 * print and the dirty and can-close queries are all forwarded to the editor held in _Editor.
 * Reading a file opens it through the editor. WriteToFile saves through the editor after pointing
 * it at the target path for that one call. Save clears the document's modified flag only after the
 * base save succeeds. Every member dereferences _Editor without a null check, so it must be
 * assigned before any of them is used.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.Outlining;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.WindowsControls;
using Selmerel.WindowsControls.Sql_Editor;

namespace Selmerel.QueryEditor
{
    public class DocumentWindowEditorBaseWPF : DocumentWindowFileWPF, ISupportsSaveAs, ISupportsSave, ISupportsCutCopyPaste,
        ISupportsCopy,
        ISupportsUndoRedo,
        ISupportsPrintAndPreview, ISupportsPrint, ISupportsFind, ISupportsFindReplace, ISupportsGoToLine, ISupportsAutoSave
    {
        /// <summary>
        /// Target of all forwarding; it is assigned through the Editor property and read directly
        /// by some members.
        /// </summary>
        protected EditorBaseWPF _Editor;

        public DocumentWindowEditorBaseWPF(IDocumentWindow holder)
            : base(holder)
        {
            MruTag = "Files";
        }
        [Browsable(false)]
        public virtual EditorBaseWPF Editor
        {
            get { return _Editor; }
            set { _Editor = value; }
        }

        /// <summary>
        /// The window may close only when the editor itself reports that it can close.
        /// </summary>
        public override bool CanCloseWindow => Editor.CanClose();

        protected SyntaxEditor SyntaxEditor => _Editor.SyntaxEditor;

        public void Find()
        {
            Editor.Find();
        }

        protected void Editor_OnSaving(object sender, EventArgs e)
        {
            OnSaving();
        }

        /// <summary>
        /// Only outlining on the document and word wrap on the view are changed, and nothing here
        /// restores them.
        /// </summary>
        protected void SetLargeFileHandlingProperties()
        {
            _Editor.Document.OutliningMode = OutliningMode.None;
            _Editor.SyntaxEditor.WordWrapMode = WordWrapMode.None;
        }

        public override bool IsDirty => Editor.IsDirty;

        #region ISupportsCopy (CanCopy)

        public bool IsAnyTextSelected => Editor.IsAnyTextSelected;
        /// <summary>
        /// Cut, copy and delete are all enabled by the same test, the editor having a selection.
        /// </summary>
        public bool CanCut => Editor.IsAnyTextSelected;
        public bool CanCopy => Editor.IsAnyTextSelected;
        public bool CanDelete => CanCut;

        public void Cut()
        {
            Editor.Cut();
        }

        public void Copy()
        {
            Editor.Copy();
        }

        #endregion

        #region ISupportsCutCopyPaste

        public bool CanPaste => Editor.CanPaste;

        public void Paste()
        {
            Editor.Paste();
        }

        public void SelectAll()
        {
            Editor.SelectAll();
        }

        public void Delete()
        {
            Editor.DeleteSelected();
        }

        #endregion

        public void FindReplace()
        {
            Editor.Replace();
        }

        /// <summary>
        /// A value of 0 is replaced by the line count, so with 250 lines the editor receives 250;
        /// any other value is passed through unchanged.
        /// </summary>
        public void GoToLine(int MaxLineNumber = 0)
        {
            _Editor.GoToLine(MaxLineNumber == 0 ? _Editor.Lines.Length : MaxLineNumber);
        }

        #region ISupportsPrintAndPreview Members

        public void PageSetup()
        {
            Editor.PageSetup();
        }

        public void Print(bool showDialog)
        {
            Editor.Print(showDialog);
        }

        public void PrintPreview()
        {
            Editor.PrintPreview();
        }

        #endregion

        #region ISupportsUndoRedo Members

        public bool CanUndo => Editor.CanUndo;

        /// <summary>
        /// commandCount is ignored: each call performs one editor Undo, and Redo below works the
        /// same way.
        /// </summary>
        public void Undo(int commandCount = 0)
        {
            Editor.Undo();
        }

        public bool CanRedo => Editor.CanRedo;

        public void Redo(int commandCount = 0)
        {
            Editor.Redo();
        }

        #endregion

        protected override bool ReadFromFile(string filePath, IFileContext context = null)
        {
            return _Editor.Open(filePath, context);
        }

        /// <summary>
        /// Contains no await, so it runs synchronously and gives the same result as ReadFromFile.
        /// </summary>
        protected override async Task<bool> ReadFromFileAsync(string filePath, IFileContext context = null)
        {
            var isOpen = _Editor.Open(filePath, context);
            return isOpen;
        }

        public override bool Save()
        {
            bool isSaved = base.Save();
            
            // Clearing the flag only on success leaves a document whose save failed still marked
            // as modified.
            if (isSaved) 
                Editor.Document.IsModified = false;

            return isSaved;
        }

        protected override bool WriteToFile(string filePath, IFileContext context = null)
        {
            // The editor's own path is swapped to the target only for this save and is put back
            // once Save returns, so writing to another path leaves the editor pointing at its
            // original file.
            var oldPath = Editor.FilePath;

            Editor.FilePath = filePath;
            var ok = Editor.Save(context);
            Editor.FilePath = oldPath;
            return ok;
        }
    }
}
