/*
 * Always-enabled command that opens a new AiTemplateDocument, preset to the Agent template type,
 * in a DocumentWindowAiTemplate window.
 */
using Selmerel.Core;
using Selmerel.DataTransfer;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.TransferFlowUI.AI;
using Selmerel.WindowsControls;

namespace Selmerel.TransferFlowUI;

public class AiHelperAgentTemplateCommandNew : AiTemplateCommandBase
{
	public AiHelperAgentTemplateCommandNew()
	{
		Name = nameof(AiHelperAgentTemplateCommandNew);
		Descriptor = Selmerel.Localization.Localizable.Commands.AiHelperAgentTemplateCommandNew;
		var commandImage = IconManager.GetImage(Selmerel.Localization.Localizable.Images.AiTemplateIconSmall, ImageMode.Transparent);
		var toolbarImage = commandImage;
		ToolbarImage = commandImage;
		MenuImage = toolbarImage;
	}

	public override bool Enabled => true;

	protected override void Perform()
	{
		var document = new AiTemplateDocument();
		// The type is set before the window is created, so the window receives a document already
		// marked as an agent template.
		document.Template.TemplateType = Selmerel.Transfer.AiAgent.AiTemplateType.Agent;
		IdeManager.Instance.CreateNewFileDocument(nameof(DocumentWindowAiTemplate), document);
	}
}
