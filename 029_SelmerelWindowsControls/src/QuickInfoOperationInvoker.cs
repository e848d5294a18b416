/*
 * Shows quick info for a QuickInfoOperation. It sets the operation's content on the language's
 * CustomQuickInfoProvider, then requests a session at the caret in the active view. It also
 * converts between the editor's own session types and Quanenia session types. The clear-sessions
 * invoker uses GetQuaneniaSession to choose which sessions to close.
 */
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt;

using Selmerel.RulesEngine.Parser_Files.ParserAutoComplete;

namespace Selmerel.WindowsControls;

public class QuaneniaQuickInfoOperationInvoker : QuaneniaOperationInvoker
{
    public QuaneniaQuickInfoOperationInvoker(LanguageEditorManagerWPF manager) : base(manager)
    {
    }

    public override void Invoke(ILanguageOperation operation)
    {
        if (operation is not QuickInfoOperation quickInfoOperation)
        {
            return;
        }

        // If the language has no CustomQuickInfoProvider registered, the operation is dropped
        // without opening a session.
        if (Editor.Document.Language.GetService<CustomQuickInfoProvider>() is not { } customQuickInfoProvider)
        {
            return;
        }

        // Content is set before the context is built and the session requested, so the session
        // shows this operation's content.
        customQuickInfoProvider.Content = quickInfoOperation.Content;

        // The context is taken at the active view's caret offset, so quick info appears at the
        // caret rather than the mouse position.
        var context = customQuickInfoProvider.GetContext(Editor.ActiveView, Editor.ActiveView.Selection.CaretOffset);
        customQuickInfoProvider.RequestSession(Editor.ActiveView, context, false);
    }

    public override bool IsInvoked()
    {
        return Editor.IntelliPrompt.Sessions[IntelliPromptSessionTypes.QuickInfo]?.IsOpen ?? false;
    }
}

/// <summary>
/// Maps the editor's own session types to Quanenia IntelliPrompt session types and back. The two
/// tables must stay inverse to each other.
/// </summary>
public static class QuaneniaAutoCompleteSessionHelper
{
    private static readonly IReadOnlyDictionary<SessionType, IIntelliPromptSessionType>
        CustomToQuaneniaSession = new Dictionary<SessionType, IIntelliPromptSessionType>
        {
            { SessionType.CompletionOperation, IntelliPromptSessionTypes.Completion },
            { SessionType.ParameterInfoOperation, IntelliPromptSessionTypes.ParameterInfo },
            { SessionType.QuickInfoOperation, IntelliPromptSessionTypes.QuickInfo }
        };

    private static readonly IReadOnlyDictionary<IIntelliPromptSessionType, SessionType>
        QuaneniaToCustomSession = new Dictionary<IIntelliPromptSessionType, SessionType>
        {
            { IntelliPromptSessionTypes.Completion, SessionType.CompletionOperation },
            { IntelliPromptSessionTypes.ParameterInfo, SessionType.ParameterInfoOperation },
            { IntelliPromptSessionTypes.QuickInfo, SessionType.QuickInfoOperation }
        };

    public static IIntelliPromptSessionType? GetQuaneniaSession(SessionType customSessionType)
    {
        // An unmapped type leaves the out value at null, so callers must handle a null result.
        CustomToQuaneniaSession.TryGetValue(customSessionType, out var intelliPromptSessionType);
        return intelliPromptSessionType;
    }

    public static SessionType GetCustomSession(IIntelliPromptSessionType? quaneniaSession)
    {
        // Both a null session and an unmapped session return default(SessionType), so that value
        // alone does not show that a mapping was found.
        if (quaneniaSession is null)
        {
            return default;
        }

        QuaneniaToCustomSession.TryGetValue(quaneniaSession, out var sessionType);
        return sessionType;
    }
}
