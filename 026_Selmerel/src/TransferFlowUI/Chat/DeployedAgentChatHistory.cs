/*
 * Command that opens the chat history of the deployed-agent chat control. It runs synchronously
 * because it sets IsAsync to false and overrides Perform.
 */
using Selmerel.Localization;
using Selmerel.WindowsControls;
using Selmerel.Core;

namespace Selmerel.TransferFlowUI.Chat;

public class DeployedAgentChatHistory : DeployedAgentChatCommandBase
{
    public DeployedAgentChatHistory(DeployedAgentChatControlWPF deployedAgentChatControl) : base(deployedAgentChatControl)
    {
        Descriptor = Localizable.Commands.ChatHistoryCommand;
        var image = IconManager.GetImage(Localizable.Images.ChatHistory);
        MenuImage = image;
        ToolbarImage = image;

        IsAsync = false;
    }

    public override bool Enabled => JaldaLinContext.IsServerConnected;

    protected override void Perform()
    {
        // Enabled only checks the server connection, so the login check happens here and shows a
        // message instead of opening history.
        if (!JaldaLinContext.IsUserLoggedIn)
        {
            InfoBoxWPF.ShowMessage(Localizable.Messages.PleaseLoginToPerformAiTask.Text);
        }
        else
        {
            DeployedAgentChatControl.ChatHistory();
        }
    }
}
