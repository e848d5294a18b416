/*
 * Supplies a lookup command from AtlLookupTableSnippet, and falls back to a lookup over a table
 * read with empty identifiers, columns and keys when the snippet yields nothing usable.
 */
using System.Windows.Media;
using Selmerel.Localization;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine;

namespace Selmerel.TransferFlowUI.Atl.Toolbar.AtlWizardCommands.AtlLookUpControlsCommand;

public class AtlLookUpFromTable : AtlCommandControlBase
{
	public AtlLookUpFromTable()
	{
		base.Descriptor = Localizable.Commands.AtlLookUpTable;
		ImageSource image = GetImage(Localizable.Images.Table36x36);
		object menuImage = image;
		base.ToolbarImage = image;
		base.MenuImage = menuImage;
	}

	protected override AtlCommand Command
	{
		get
		{
			AtlCommand snippetCommand = new Selmerel.WindowsControls.AtlLookupTableSnippet().SnippetCommand;
			int result;
			// result is 1 when the snippet command is null or an AtlNullCommand, and 0 otherwise;
			// only 0 returns the snippet.
			if (snippetCommand != null)
			{
				AtlCommand obj = snippetCommand;
				result = ((obj is AtlNullCommand) ? 1 : 0);
			}
			else
			{
				result = 1;
			}
			if (result == 0)
			{
				return snippetCommand;
			}
			return BuildLookUpFromTable();
		}
	}

	private static AtlLookup BuildLookUpFromTable()
	{
		// Both the read identifier and the table identifier are empty strings, and the table
		// info's second argument is null.
		return new AtlLookup(new AtlReadFromTable(new AeIdentifier(string.Empty), new AtlTableInfo(new AeIdentifier(string.Empty), null)), new AtlSelectedColumns(), new AtlSelectedKeys());
	}
}
