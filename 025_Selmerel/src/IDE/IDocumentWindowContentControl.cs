/*
 * Declares what a document window's content must offer: file and display properties, a link to its
 * parent window, and lifecycle callbacks for initializing, activation, selection, closing and
 * disposal. It also declares a description that takes an optional context, and flags for whether
 * open, copy, cut and paste apply to the selected document. NewObject has an empty default body,
 * so implementers need not provide it.
 */
using Selmerel.IDE.BaseWPF;

namespace Selmerel.IDE
{
    public interface IDocumentWindowContentControl
    {
        IDocumentWindow ParentDocumentWindow { get; set; }

        string DocumentType { get; }

        string FileName { get; set; }

        string FileType { get; set; }

        object ImageSource { get; set; }

        string ToolTipText { get; set; }

        string Name { get; set; }

        string Text { get; set; }

        bool IsDisposed { get; }

        bool CanCloseWindow { get;}

        string CurrentMode { get; }

        bool IsLoading { get; }

        void Initializing();

        void Activate(bool b);

        void Activate();

        void WindowSelected();

        void WindowDeselected();

        void Closing();

        void Closed();

        void DisposeAll();

        void CloseHolder();

        string GetDescription(CpContextJson context = null);

        bool ShouldOpenFileByEnabledInSelectedDocument { get; set; }

        bool ShouldCopyInSelectedDocument { get; set; }

        bool ShouldCutInSelectedDocument { get; set; }

        bool ShouldPasteInSelectedDocument { get; set; }

        void NewObject()
        { }
    }
}
