/*
 * Base class for editor helpers. It holds the manager and exposes its SyntaxEditor and the whole
 * document text with CRLF line endings.
 */
using QuaneniaSoftware.SyntaxEditor;

namespace Selmerel.WindowsControls
{
    public class EditorHelper
    {
        protected readonly LanguageEditorManager Manager;

        public EditorHelper(LanguageEditorManager manager)
        {
            this.Manager = manager;
        }

        protected SyntaxEditor editor => this.Manager.Editor;

        protected string Text => editor.Document.GetText(LineTerminator.CarriageReturnNewline);
    }
}
