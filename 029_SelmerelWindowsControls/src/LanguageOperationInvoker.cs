/*
 * Invokers that apply language operations to the Quanenia SyntaxEditor. One closes IntelliPrompt
 * sessions, either all of them or the types named in the operation. The other appends completion
 * items to the custom completion provider and then requests a completion session. Both reach the
 * editor and its language services through the shared base, and IsInvoked reports whether the
 * matching session is open.
 */
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Utility;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation;

using Selmerel.RulesEngine.Parser_Files.ParserAutoComplete;

using CompletionProviderBase = QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation.CompletionProviderBase;

namespace Selmerel.WindowsControls;

public class QuaneniaClearSessionsOperationInvoker : QuaneniaOperationInvoker
{
    public QuaneniaClearSessionsOperationInvoker(LanguageEditorManagerWPF manager) : base(manager)
    {
    }

    public override void Invoke(ILanguageOperation operation)
    {
        if (operation is not ClearSessionsOperation clearSessionsOperation)
        {
            return;
        }

        // ClearAll closes every session and ignores the listed session types.
        if (clearSessionsOperation.ClearAll)
        {
            Editor.IntelliPrompt.CloseAllSessions();
            return;
        }

        // A session type with no Quanenia mapping gives null and is filtered out, so only mapped
        // types are closed.
        var sessions = clearSessionsOperation.SessionTypes
            .Select(QuaneniaAutoCompleteSessionHelper.GetQuaneniaSession)
            .Where(session => session != null);

        foreach (var session in sessions)
        {
            Editor.IntelliPrompt.CloseSessions(session);
        }
    }

    /// <summary>
    /// Always false, because this invoker opens no session of its own.
    /// </summary>
    public override bool IsInvoked()
    {
        return false;
    }
}

public class QuaneniaCompletionOperationInvoker : QuaneniaOperationInvoker
{
    public QuaneniaCompletionOperationInvoker(LanguageEditorManagerWPF manager) : base(manager)
    {
    }

    public override void Invoke(ILanguageOperation operation)
    {
        if (operation is not CompletionOperation completionOperation)
        {
            return;
        }

        // Populate items
        if (CompletionProviderService is CustomCompletionProvider customCompletionProvider)
        {
            // Items are appended to the provider's existing Tokens. If the provider is not a
            // CustomCompletionProvider, a session is still requested but no items are added.
            customCompletionProvider.Tokens.AddRange(completionOperation.Items);
        }

        Editor.ActiveView.IntelliPrompt.RequestCompletionSession();
    }

    public override bool IsInvoked()
    {
        // True only when a completion session exists and is open. A missing session gives false.
        return Editor.IntelliPrompt.Sessions[IntelliPromptSessionTypes.Completion]?.IsOpen ?? false;
    }
}

/// <summary>
/// Base for invokers that turn a language operation into an action on the Quanenia editor. Each
/// invoker ignores operations of other types.
/// </summary>
public abstract class QuaneniaOperationInvoker : ICanInvokeLanguageOperation
{
    protected QuaneniaOperationInvoker(LanguageEditorManagerWPF manager)
    {
        Manager = manager;
    }

    /// <summary>
    /// Each provider property resolves its service from the document's current language on every
    /// access. Nothing is cached, so a service registered later is still picked up.
    /// </summary>
    protected CompletionProviderBase CompletionProviderService =>
        Editor.Document.Language.GetService<CustomCompletionProvider>();

    protected QuickInfoProviderBase QuickInfoProviderService =>
        Editor.Document.Language.GetService<CustomQuickInfoProvider>();

    protected CustomParameterInfoProvider ParameterInfoProviderService =>
        Editor.Document.Language.GetService<CustomParameterInfoProvider>();

    /// <summary>
    /// Read through the manager on each access, so it follows whichever editor the manager holds.
    /// </summary>
    protected SyntaxEditor Editor => Manager.Editor;
    protected LanguageEditorManagerWPF Manager { get; }

    protected int SelectionCaretOffset => Editor.ActiveView.Selection.CaretOffset;
    protected string Text => Editor.Document.CurrentSnapshot.GetText();

    public abstract void Invoke(ILanguageOperation operation);

    public abstract bool IsInvoked();
}
