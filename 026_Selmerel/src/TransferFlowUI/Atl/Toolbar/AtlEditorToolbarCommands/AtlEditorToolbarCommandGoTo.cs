/*
 * Defines an Edit-category go-to command, enabled for a selected dataprep document that has an
 * enabled editor, which hands the action to that document.
 */
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls.AtlEditor;
using System.Windows.Media;

namespace Selmerel.TransferFlowUI.Atl.Toolbar.AtlEditorToolbarCommands;

public class AtlEditorToolbarCommandGoTo : AtlEditorToolbarCommandBase
{
	public override bool Enabled
	{
		get
		{
			// The document type is checked first, then the editor, and any other combination
			// returns false.
			if (IdeManager.Instance.SelectedDocument is DocumentWindowDataprepWPF)
			{
				AtlEditorWPF editor = base.Editor;
				if (editor != null)
				{
					return editor.IsEnabled;
				}
			}
			return false;
		}
	}

	public AtlEditorToolbarCommandGoTo()
	{
		base.Category = "Edit";
		base.Name = "GoTo";
		base.Descriptor = Localizable.Commands.DataprepEditorCommandGoTo;
		ImageSource image = GetImage(Localizable.Images.DataPrepEditorIconGoTo);
		object toolbarImage = (base.MenuImage = image);
		base.ToolbarImage = toolbarImage;
	}

	/// <summary>
	/// This calls GoToLine on the selected document, cast to ISupportsGoToLine, with the argument
	/// 0.
	/// </summary>
	protected override void Perform()
	{
		((ISupportsGoToLine)IdeManager.Instance.SelectedDocument).GoToLine(0);
	}
}
