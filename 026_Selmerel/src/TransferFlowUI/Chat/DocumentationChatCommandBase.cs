/*
 * Shared base for the documentation chat toolbar commands. It places each command in the chat
 * category, gives it a placeholder icon until a subclass sets its own, stores the target chat
 * control and marks the command asynchronous.
 */
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferFlowUI.Chat;

public abstract class DocumentationChatCommandBase : CommandBaseWPF
{
    protected DocumentationChatCommandBase(DocumentationChatControlWPF documentationChatControl)
    {
        Category = Localizable.EntityEditor.Chat;
        ToolbarImage = MenuImage = IconManager.MissingIconImage;
        DocumentationChatControl = documentationChatControl;
        IsAsync = true;
    }

    protected DocumentationChatControlWPF DocumentationChatControl { get; }
}
