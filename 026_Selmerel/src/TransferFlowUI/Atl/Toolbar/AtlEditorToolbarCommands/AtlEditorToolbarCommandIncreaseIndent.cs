/*
 * Defines a toolbar command that indents the current editor's text, enabled only while an enabled
 * AtlEditorWPF is current.
 */
using Selmerel.Localization;
using Selmerel.WindowsControls.AtlEditor;
using System.Windows.Media;

namespace Selmerel.TransferFlowUI.Atl.Toolbar.AtlEditorToolbarCommands;

public class AtlEditorToolbarCommandIncreaseIndent : AtlEditorToolbarCommandBase
{
	public override bool Enabled
	{
		get
		{
			// If there is no AtlEditorWPF in the current window, the command is disabled.
			AtlEditorWPF editor = base.Editor;
			if (editor != null)
			{
				return editor.IsEnabled;
			}
			return false;
		}
	}

	public AtlEditorToolbarCommandIncreaseIndent()
	{
		base.Name = "IncreaseIndent";
		base.Descriptor = Localizable.Commands.DataprepEditorCommandIncreaseIndent;
		ImageSource image = GetImage(Localizable.Images.DataPrepEditorIconIncreaseIndent);
		object toolbarImage = (base.MenuImage = image);
		base.ToolbarImage = toolbarImage;
	}

	protected override void Perform()
	{
		// If the editor has gone by the time the command runs, nothing happens.
		Editor?.Indent();
	}
}
