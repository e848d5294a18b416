/*
 * Always-enabled command, bound to Shift+semicolon. It creates an AI flow document with its
 * default actions, opens it in a new AI flow window and auto-lays out the diagram.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Transfer.AiAgent;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferFlowUI;

public class AiCommandNew : AiCommandBase
{
	public AiCommandNew()
	{
		Name = nameof(AiCommandNew);
        Descriptor = Selmerel.Localization.Localizable.Commands.AiFlowCommandNew;
        var commandImage = IconManager.GetImage(Selmerel.Localization.Localizable.Images.AiFlowIconSmall, ImageMode.Transparent);
        var toolbarImage = commandImage;
        ToolbarImage = commandImage;
        MenuImage = toolbarImage;

        ShortcutKeys.Add(AKeys.Shift | AKeys.OemSemicolon);
	}

	public override bool Enabled => true;

	protected override void Perform()
	{
        var agentDocument = CreateFlowDocumentInstance() as AiFlowDocument;
		// Default actions are added before the window is created, so the AutoLayout call below
		// arranges them.
		agentDocument.AddDefaultActions();
		var agentWindow = IdeManager.Instance.CreateNewFileDocument(nameof(DocumentWindowAiFlowWpf), agentDocument) as DocumentWindowAiFlowWpf;
        agentWindow.DiagramView.AutoLayout();
	}
}
