/*
 * Subclasses the Python completion provider and keeps its behavior. Each override passes its
 * arguments to the base implementation and returns the base result unchanged. Completion sessions
 * therefore open, and contexts are built, exactly as in PythonCompletionProvider.
 */
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Languages.Python;
using QuaneniaSoftware.Text.Languages.Python.Implementation;
using QuaneniaSoftware.Text.Languages.Python.Reflection;
using QuaneniaSoftware.Text.Languages.Python.Resolution;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation;

namespace Selmerel.WindowsControls
{
    public class CustomPythonCompletionProvider
        : PythonCompletionProvider
    {
        public override bool RequestSession(IEditorView view, bool canCommitWithoutPopup)
        {
            return base.RequestSession(view, canCommitWithoutPopup);
        }

        protected override bool OnSessionOpening(ICompletionSession session)
        {
            return base.OnSessionOpening(session);
        }

        protected override IPythonContext CreateContext(IEditorView view)
        {
            return base.CreateContext(view);
        }
    }
}
