/*
 * Supplies a lookup command from AtlLookupSourceSnippet, and falls back to a lookup over a source
 * read with empty identifier, columns and keys when the snippet yields nothing usable.
 */
using System.Windows.Media;
using Selmerel.Localization;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine;

namespace Selmerel.TransferFlowUI.Atl.Toolbar.AtlWizardCommands.AtlLookUpControlsCommand;

public class AtlLookUpFromSource : AtlCommandControlBase
{
	public AtlLookUpFromSource()
	{
		base.Descriptor = Localizable.Commands.AtlLookUpSource;
		ImageSource image = GetImage(Localizable.Images.Source36x36);
		object menuImage = image;
		base.ToolbarImage = image;
		base.MenuImage = menuImage;
	}

	protected override AtlCommand Command
	{
		get
		{
			AtlCommand snippetCommand = new Selmerel.WindowsControls.AtlLookupSourceSnippet().SnippetCommand;
			int result;
			// result is 1 when the snippet command is null or an AtlNullCommand, and 0 otherwise.
			// For example, an AtlNullCommand gives 1, so the fallback is built.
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
				// Only a non-null command that is not an AtlNullCommand reaches this line.
				return snippetCommand;
			}
			return BuildLookUpFromSource();
		}
	}

	private static AtlLookup BuildLookUpFromSource()
	{
		// The source read gets an empty identifier and null as its second argument; the columns
		// and keys start empty.
		return new AtlLookup(new AtlReadFromSource(new AeIdentifier(string.Empty), null), new AtlSelectedColumns(), new AtlSelectedKeys());
	}
}
