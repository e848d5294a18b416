/*
 * Builds a MongoEditorManagerWPF for the editor only when an interpreter is set, and passes it the
 * interpreter and the parent-only flag. Otherwise Manager stays null.
 */
namespace Selmerel.WindowsControls;

public class MongoExpressionEditorWPF : ExpressionEditorWPF
{
    protected override void CreateEditorManager()
    {
        Manager = null!;

        if (Interpreter == null)
        {
            return;
        }

        var managerWpf = new MongoEditorManagerWPF(editor)
        {
            Interpreter = Interpreter,
            IsParentOnly = ParentOnly
        };

        Manager = managerWpf;
    }
}
