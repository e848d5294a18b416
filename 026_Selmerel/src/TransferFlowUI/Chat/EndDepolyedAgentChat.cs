/*
 * Command that ends the current chat on the deployed-agent chat control. It is available only
 * while a chat exists, no new chat is being created, the control allows ending and the server is
 * connected.
 */
using System.Threading.Tasks;
using System.Windows;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using Selmerel.Core;

namespace Selmerel.TransferFlowUI.Chat;
public class EndDepolyedAgentChat : DeployedAgentChatCommandBase
{
    public EndDepolyedAgentChat(DeployedAgentChatControlWPF deployedAgentChatControl) : base(deployedAgentChatControl)
    {
        Descriptor = Localizable.Commands.ChatEndCommand;
        var image = IconManager.GetImage(Localizable.Images.StopChat);
        MenuImage = image;
        ToolbarImage = image;
    }

    public override bool Enabled => DeployedAgentChatControl is { CurrentChat: not null, CreateNewChatInProgress: false, IsEndChatEnable: true } && JaldaLinContext.IsServerConnected;

    protected override async Task PerformAsync()
    {
        // Login is checked at run time, and when the user is logged out the chat is left running
        // and a message is shown.
        if (!JaldaLinContext.IsUserLoggedIn)
        {
            InfoBoxWPF.ShowMessage(Localizable.Messages.PleaseLoginToPerformAiTask.Text);
        }
        else
        {
            await DeployedAgentChatControl.EndChat();
        }
    }
}
