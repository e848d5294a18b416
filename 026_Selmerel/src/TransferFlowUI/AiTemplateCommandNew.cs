/*
 * Always-enabled command, bound to Alt+semicolon, that opens a fresh AiTemplateDocument in a new
 * DocumentWindowAiTemplate window.
 */
using Selmerel.Core;
using Selmerel.DataTransfer;
using Selmerel.IDE;
using Selmerel.Transfer;
using Selmerel.Localization;
using Selmerel.TransferFlowUI.AI;
using Selmerel.WindowsControls;

namespace Selmerel.TransferFlowUI;

public class AiTemplateCommandNew : AiTemplateCommandBase
{
	public AiTemplateCommandNew()
	{
		Name = nameof(AiTemplateCommandNew);
        Descriptor = Selmerel.Localization.Localizable.Commands.AiTemplateCommandNew;
        var commandImage = IconManager.GetImage(Selmerel.Localization.Localizable.Images.AiTemplateIconSmall, ImageMode.Transparent);
        var toolbarImage = commandImage;
        ToolbarImage = commandImage;
        MenuImage = toolbarImage;

        ShortcutKeys.Add(AKeys.Alt | AKeys.OemSemicolon);
	}

	public override bool Enabled => true;

	protected override void Perform()
	{
		// A new AiTemplateDocument is created on each run, so every invocation opens a separate
		// template window.
		var view = IdeManager.Instance.CreateNewFileDocument(nameof(DocumentWindowAiTemplate), new AiTemplateDocument()) as DocumentWindowAiTemplate;
	}
}
