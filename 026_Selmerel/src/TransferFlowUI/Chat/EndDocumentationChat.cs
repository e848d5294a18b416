/*
 * Toolbar command that ends the current documentation chat. It sets its own descriptor and stop
 * icon, and it is available only when the chat is not waiting for an answer.
 */
using System.Threading.Tasks;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferFlowUI.Chat;

public class EndDocumentationChat : DocumentationChatCommandBase
{
    public EndDocumentationChat(DocumentationChatControlWPF documentationChatControl)
        : base(documentationChatControl)
    {
        Descriptor = Localizable.Commands.ChatEndCommand;
        ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.StopChat);
    }

    /// <summary>
    /// The property pattern is false when the control is null, so the command is disabled both
    /// without a control and during a pending AI response.
    /// </summary>
    public override bool Enabled => DocumentationChatControl is { WaitingForAiResponse: false };

    protected override async Task PerformAsync()
    {
        await DocumentationChatControl.EndChat();
    }
}
