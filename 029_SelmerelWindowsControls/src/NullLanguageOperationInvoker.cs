/*
 * An invoker whose Invoke ignores every operation and whose IsInvoked always returns false.
 */
namespace Selmerel.WindowsControls;

public class NullLanguageOperationInvoker : QuaneniaOperationInvoker
{
    public NullLanguageOperationInvoker(LanguageEditorManagerWPF manager) : base(manager)
    {
    }

    public override bool IsInvoked()
    {
        return false;
    }

    public override void Invoke(ILanguageOperation operation)
    {
    }
}
