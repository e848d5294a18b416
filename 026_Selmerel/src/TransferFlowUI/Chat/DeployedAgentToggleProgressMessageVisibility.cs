/*
 * Command that shows or hides progress messages in the deployed-agent chat control by flipping its
 * ShowProgressMessage flag. ResetIconDescriptionOnDemand then makes the descriptor and toolbar
 * image offer the opposite of the current state.
 */
using Selmerel.Localization;
using Selmerel.WindowsControls;
using Selmerel.Core;

namespace Selmerel.TransferFlowUI.Chat;

public class DeployedAgentToggleProgressMessageVisibility : DeployedAgentChatCommandBase
{
    public DeployedAgentToggleProgressMessageVisibility(DeployedAgentChatControlWPF chatControl) : base(chatControl)
    {
        Descriptor = Localizable.Commands.ShowProgressMessageCommand;
        var image = IconManager.GetImage(Localizable.Images.CachingForAllEnable);
        MenuImage = image;
        ToolbarImage = image;

        IsAsync = false;
    }

    public override bool Enabled => DeployedAgentChatControl is { CanToggleProgressMessageVisibility: true } && JaldaLinContext.IsServerConnected;

    protected override void Perform()
    {
        // Only the flag changes here, and the label and icon follow when
        // ResetIconDescriptionOnDemand is called.
        DeployedAgentChatControl.ShowProgressMessage = !DeployedAgentChatControl.ShowProgressMessage;
    }

    public override void ResetIconDescriptionOnDemand()
    {
        Descriptor = GetDescriptor();
        ToolbarImage = IconManager.GetImage(GetImageKey());
    }

    private string GetImageKey()
    {
        // With progress hidden (false), the button offers to show, using the enable image. With it
        // shown (true), it offers to hide, using the remove image.
        if (!DeployedAgentChatControl.ShowProgressMessage)
        {
            return Localizable.Images.CachingForAllEnable;
        }

        return Localizable.Images.CachingForAllRemove;
    }

    private LocalizableCommand GetDescriptor()
    {
        if (!DeployedAgentChatControl.ShowProgressMessage)
        {
            return Localizable.Commands.ShowProgressMessageCommand;
        }

        return Localizable.Commands.HideProgressMessageCommand;
    }
}
