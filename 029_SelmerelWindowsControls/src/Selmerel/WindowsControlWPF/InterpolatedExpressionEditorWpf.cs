/*
 * Expression editor whose manager is an interpolated-mode manager. It gets the editor's
 * interpreter and parent-only flag.
 */
using QuaneniaSoftware.Windows.Controls.SyntaxEditor;

namespace Selmerel.WindowsControlWPF
{
    public class InterpolatedExpressionEditorWpf : WindowsControls.ExpressionEditorWPF
    {
       
        protected override void CreateEditorManager()
        {
            // Without an interpreter no manager is created, so Manager keeps whatever value it had
            // before.
            if (Interpreter == null)
                return;

            var interpolatedManager = new WindowsControls.InterpolatedEditorManagerWPF(editor)
            {
                Interpreter = this.Interpreter,
                IsParentOnly = ParentOnly,
                IsInterpolated = true
            };

            Manager = interpolatedManager;
        }
    }

}
