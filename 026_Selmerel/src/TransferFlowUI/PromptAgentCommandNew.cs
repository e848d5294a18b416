/*
 * Always-enabled command, bound to Ctrl+semicolon, that opens a new PromptAgentDocument, preset to
 * the Agent template type, in a DocumentWindowPromptAgent window.
 */
using Selmerel.Core;
using Selmerel.DataTransfer;
using Selmerel.IDE;
using Selmerel.Transfer;
using Selmerel.Localization;
using Selmerel.TransferFlowUI.AI;
using Selmerel.WindowsControls;

namespace Selmerel.TransferFlowUI;

public class PromptAgentCommandNew : AiTemplateCommandBase
{
	public PromptAgentCommandNew()
	{
		Name = nameof(PromptAgentCommandNew);
        Descriptor = Selmerel.Localization.Localizable.Commands.PromptTemplateAgentCommandNew;

        var commandImage = IconManager.GetImage(Selmerel.Localization.Localizable.Images.PromptAgentIconSmall, ImageMode.Transparent);
        var toolbarImage = commandImage;

        ToolbarImage = commandImage;
        MenuImage = toolbarImage;

        // Shift, Alt and Ctrl with semicolon go to the AI flow, AI template and prompt agent
        // commands respectively, so each new-document shortcut uses a distinct modifier.
        ShortcutKeys.Add(AKeys.Control | AKeys.OemSemicolon);
	}

	public override bool Enabled => true;

	protected override void Perform()
	{
		var template = new PromptAgentDocument();
		// The template type is set before the window is created, so the window opens on an agent
		// document from the start.
		template.Template.TemplateType = Selmerel.Transfer.AiAgent.AiTemplateType.Agent;
		var view = IdeManager.Instance.CreateNewFileDocument(nameof(DocumentWindowPromptAgent), template) as DocumentWindowPromptAgent;
	}
}
