/*
 * Community command that asks OpenURL to open a local chat page, passing the command's tooltip
 * text along with the address.
 */
using Selmerel.WindowsControls;
using Selmerel.Localization;

namespace Selmerel.QueryEditor;

internal class ChatServerInterface : CommunityCommandBase
{
    public ChatServerInterface()
    {
        Name = "Chat_Server_Interface";
        Descriptor = Localizable.Commands.ChatServerInterface;

        var tutorialImage = IconManager.GetImage(Localizable.Images.Favicon16);
        MenuImage = tutorialImage;
        ToolbarImage = tutorialImage;
    }

    /// <summary>
    /// Enabled returns false in every case, whatever the project or editor state.
    /// </summary>
    public override bool Enabled => false;

    protected override void Perform()
    {
        OpenURL("http://localhost:5173/lorlavia-chat", Localizable.Commands.ChatServerInterface.TooltipText);
    }
}
