/*
 * Supplies a table-join command taken from AtlJoinTableSnippet, with the table image and
 * join-tables descriptor.
 */
using System.Windows.Media;
using Selmerel.Localization;
using Selmerel.Parsers.Atl;
using Selmerel.WindowsControls;

namespace Selmerel.TransferFlowUI.Atl.Toolbar.AtlWizardCommands.AtlJoinControlsCommand;

public class AtlJoinFromTable : AtlCommandControlBase
{
	public AtlJoinFromTable()
	{
		base.Descriptor = Localizable.Commands.AtlJoinTables;
		ImageSource image = GetImage(Localizable.Images.Table36x36);
		object menuImage = image;
		base.ToolbarImage = image;
		base.MenuImage = menuImage;
	}

	/// <summary>
	/// A new snippet is created on each read, so no snippet state carries from one use to the next.
	/// </summary>
	protected override AtlCommand Command => new AtlJoinTableSnippet().SnippetCommand;
}
