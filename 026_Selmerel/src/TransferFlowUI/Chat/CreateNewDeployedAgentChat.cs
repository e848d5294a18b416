/*
 * Toolbar command that starts a new chat on the deployed-agent chat control. It is enabled only
 * when the control has a selected item, is not already creating a chat and the server is
 * connected. A user who is not logged in gets a message instead of a new chat.
 */
using System;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using System.Threading.Tasks;
using System.Windows;
using Selmerel.Core;

namespace Selmerel.TransferFlowUI.Chat;

public class CreateNewDeployedAgentChat : DeployedAgentChatCommandBase
{
    public CreateNewDeployedAgentChat(DeployedAgentChatControlWPF deployedAgentChatControl) : base(deployedAgentChatControl)
    {
        Descriptor = Localizable.Commands.ChatCreateCommand;
        var image = IconManager.GetImage(Localizable.Images.CreateNewChat);
        MenuImage = image;
        ToolbarImage = image;

        deployedAgentChatControl.Loaded += OnControlLoaded;
    }

    private void OnControlLoaded(object s, RoutedEventArgs e)
    {
        // Detaches itself on the first Loaded event, so the handler runs at most once.
        DeployedAgentChatControl.Loaded -= OnControlLoaded;
    }

    private async Task StartChatForFullClientAsync()
    {
        // Checked again at run time, so a second invocation while a chat is being created does
        // nothing.
        if (DeployedAgentChatControl.CreateNewChatInProgress)
            return;

        try
        {
            if (!JaldaLinContext.IsUserLoggedIn)
            {
                InfoBoxWPF.ShowMessage(Localizable.Messages.PleaseLoginToPerformAiTask.Text);
                return;
            }

            await DeployedAgentChatControl.CreateNewChat();
        }
        catch (Exception)
        {
        }
    }

    public override bool Enabled => DeployedAgentChatControl is { CreateNewChatInProgress: false, SelectedItem: not null } && JaldaLinContext.IsServerConnected;

    protected override async Task PerformAsync()
    {
        await StartChatForFullClientAsync();
    }
}
