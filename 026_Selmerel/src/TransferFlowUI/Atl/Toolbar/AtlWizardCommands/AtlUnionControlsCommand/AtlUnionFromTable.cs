/*
 * Supplies a table-union command taken from AtlUnionTableSnippet, with the table image and
 * union-tables descriptor.
 */
using System.Windows.Media;
using Selmerel.Localization;
using Selmerel.Parsers.Atl;
using Selmerel.WindowsControls;

namespace Selmerel.TransferFlowUI.Atl.Toolbar.AtlWizardCommands.AtlUnionControlsCommand;

public class AtlUnionFromTable : AtlCommandControlBase
{
	public AtlUnionFromTable()
	{
		base.Descriptor = Localizable.Commands.AtlUnionTables;
		ImageSource image = GetImage(Localizable.Images.Table36x36);
		object menuImage = image;
		base.ToolbarImage = image;
		base.MenuImage = menuImage;
	}

	/// <summary>
	/// A new snippet is created each time Command is read.
	/// </summary>
	protected override AtlCommand Command => new AtlUnionTableSnippet().SnippetCommand;
}
