/*
 * Handles open-parameter-info operations. It loads their tooltip texts into the custom parameter
 * info provider, then requests a parameter info session on the active view.
 */
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation;

using Selmerel.RulesEngine.Parser_Files.ParserAutoComplete;

namespace Selmerel.WindowsControls;

internal class ParameterInfoOperationInvoker : QuaneniaOperationInvoker
{
    public ParameterInfoOperationInvoker(LanguageEditorManagerWPF manager) : base(manager)
    {
    }

    public override void Invoke(ILanguageOperation operation)
    {
        if (operation is not OpenParameterInfoOperation openParameterInfoOperation)
        {
            return;
        }

        var src = openParameterInfoOperation.ToolTipTexts;

        // The provider is filled before the session is requested, so the new session shows these
        // texts.
        ParameterInfoProviderService.PopulateParameterInfo(src);
        Editor.ActiveView.IntelliPrompt.RequestParameterInfoSession();
    }

    public override bool IsInvoked()
    {
        // False when no parameter info session exists or it is closed.
        return Editor.IntelliPrompt.Sessions[IntelliPromptSessionTypes.ParameterInfo]?.IsOpen ?? false;
    }
}
