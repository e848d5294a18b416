/*
 * Supplies a remove-characters command with only RemoveDuplicateWhitespaces set, applied to the
 * base's selected columns, and reports preview support.
 */
using System.Windows.Media;
using Selmerel.Localization;
using Selmerel.Parsers.Atl;

namespace Selmerel.TransferFlowUI.Atl.Toolbar.AtlWizardCommands.CleanseDatasetAtlCommandControls.RemoveAtlCommands;

public class AtlCommandControlRemoveDuplicateWhiteSpacesControl : AtlCommandControlBase
{
	public AtlCommandControlRemoveDuplicateWhiteSpacesControl()
	{
		base.Descriptor = Localizable.Commands.AtlRemoveDuplicateWhiteSpaces;
		ImageSource image = GetImage(Localizable.Images.DataPrepRemoveDuplicateWS);
		object menuImage = image;
		base.ToolbarImage = image;
		base.MenuImage = menuImage;
	}

	protected override bool SupportsPreview => true;

	protected override AtlCommand Command
	{
		get
		{
			// A new command is created on each get, so no earlier instance is reused.
			AtlRemoveCharacters atlRemoveCharacters = new AtlRemoveCharacters
			{
				RemoveDuplicateWhitespaces = true
			};
			// Columns is taken from the base's AtlSelectedColumns at the moment Command is read.
			atlRemoveCharacters.Columns = AtlSelectedColumns;
			return atlRemoveCharacters;
		}
	}
}
