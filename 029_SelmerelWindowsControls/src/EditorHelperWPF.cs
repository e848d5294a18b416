using QuaneniaSoftware.Windows;
using QuaneniaSoftware.Windows.Controls;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt;
using Selmerel.Parser;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor;

namespace Selmerel.WindowsControls
{
    public class EditorHelperWPF
    {
        protected readonly LanguageEditorManagerWPF Manager;

        protected EditorHelperWPF(LanguageEditorManagerWPF manager)
        {
            Manager = manager;
        }

        protected int SelectionCaretOffset => Editor.ActiveView.Selection.CaretOffset;

        protected SyntaxEditor Editor => Manager.Editor;

        /// <summary>
        /// The text is taken as the snapshot holds it, one character per line break, so offsets
        /// into it match editor offsets.
        /// </summary>
        protected string Text => Editor.Document.CurrentSnapshot.Text;

        /// <summary>
        /// This is the text from the start up to the caret, not the selection itself, and it throws
        /// if the caret offset exceeds the length of Text.
        /// </summary>
        protected string SelectedText => Text.Substring(0, SelectionCaretOffset);
    }
}
