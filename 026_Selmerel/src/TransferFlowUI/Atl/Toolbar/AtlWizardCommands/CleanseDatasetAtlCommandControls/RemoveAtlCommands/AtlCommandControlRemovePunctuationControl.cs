/*
 * Supplies a remove-characters command with only RemovePunctuationCharacters set, applied to the
 * base's selected columns, and reports preview support.
 */
using System.Windows.Media;
using Selmerel.Localization;
using Selmerel.Parsers.Atl;

namespace Selmerel.TransferFlowUI.Atl.Toolbar.AtlWizardCommands.CleanseDatasetAtlCommandControls.RemoveAtlCommands;

public class AtlCommandControlRemovePunctuationControl : AtlCommandControlBase
{
	public AtlCommandControlRemovePunctuationControl()
	{
		base.Descriptor = Localizable.Commands.AtlRemovePunctuations;
		ImageSource image = GetImage(Localizable.Images.DataPrepRemovePunctuation);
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
				RemovePunctuationCharacters = true
			};
			// Columns is taken from the base's AtlSelectedColumns at the moment Command is read.
			atlRemoveCharacters.Columns = AtlSelectedColumns;
			return atlRemoveCharacters;
		}
	}
}
