/*
 * Defines an Edit-category command that opens find and replace on the IDE's selected document,
 * when that document is a dataprep window with an enabled editor.
 */
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls.AtlEditor;
using System.Windows.Media;

namespace Selmerel.TransferFlowUI.Atl.Toolbar.AtlEditorToolbarCommands;

public class AtlEditorToolbarCommandFindReplace : AtlEditorToolbarCommandBase
{
	public override bool Enabled
	{
		get
		{
			// This is stricter than the indent commands: the selected document must be a
			// DocumentWindowDataprepWPF before the editor is checked at all.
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

	public AtlEditorToolbarCommandFindReplace()
	{
		// This replaces the "AtlToolbar" category set by the base constructor.
		base.Category = "Edit";
		base.Name = "FindReplace";
		base.Descriptor = Localizable.Commands.DataprepEditorCommandFindReplace;
		ImageSource image = GetImage(Localizable.Images.DataPrepEditorIconFind);
		object menuImage = image;
		base.ToolbarImage = image;
		base.MenuImage = menuImage;
	}

	/// <summary>
	/// The work goes to the selected document through ISupportsFindReplace, not to the editor
	/// property.
	/// </summary>
	protected override void Perform()
	{
		((ISupportsFindReplace)IdeManager.Instance.SelectedDocument).FindReplace();
	}
}
