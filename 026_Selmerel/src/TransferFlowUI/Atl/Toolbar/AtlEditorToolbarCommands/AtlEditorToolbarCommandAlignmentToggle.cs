/*
 * Defines a toolbar command with a split-vertical image whose enabled state follows the current
 * document window's AtlEditorWPF.
 */
using Selmerel.Localization;
using Selmerel.WindowsControls.AtlEditor;
using System.Windows.Media;

namespace Selmerel.TransferFlowUI.Atl.Toolbar.AtlEditorToolbarCommands;

public class AtlEditorToolbarCommandAlignmentToggle : AtlEditorToolbarCommandBase
{
	public override bool Enabled
	{
		get
		{
			// Enabled is false when there is no current editor, and otherwise it mirrors the
			// editor's IsEnabled.
			AtlEditorWPF editor = base.Editor;
			if (editor != null)
			{
				return editor.IsEnabled;
			}
			return false;
		}
	}

	public AtlEditorToolbarCommandAlignmentToggle()
	{
		base.Name = "AlignmentToggle";
		base.Descriptor = Localizable.Commands.DataprepEditorCommandChangeAlignment;
		ImageSource image = GetImage(Localizable.Images.DataPrepEditorIconSplitVertical);
		// The assignment expression yields the image, so the menu and the toolbar get the same
		// object.
		object toolbarImage = (base.MenuImage = image);
		base.ToolbarImage = toolbarImage;
	}

	protected override void Perform()
	{
	}
}
