/*
 * Supplies a replace-nulls command with only ReplaceNullStringsWithBlanks set, applied to the
 * base's selected columns, and reports preview support.
 */
using System.Windows.Media;
using Selmerel.Localization;
using Selmerel.Parsers.Atl;

namespace Selmerel.TransferFlowUI.Atl.Toolbar.AtlWizardCommands.CleanseDatasetAtlCommandControls.AtlReplaceNullsCommands;

public class AtlCommandControlReplaceStringControl : AtlCommandControlBase
{
	public AtlCommandControlReplaceStringControl()
	{
		base.Descriptor = Localizable.Commands.AtlReplaceString;
		ImageSource image = GetImage(Localizable.Images.DataPrepReplaceStringsWithBlanks);
		object menuImage = image;
		base.ToolbarImage = image;
		base.MenuImage = menuImage;
	}

	protected override bool SupportsPreview => true;

	protected override AtlCommand Command
	{
		get
		{
			// A new command is created on each get, so the flag and the columns are fresh every
			// time.
			AtlReplaceNulls atlReplaceNulls = new AtlReplaceNulls
			{
				ReplaceNullStringsWithBlanks = true
			};
			// Columns is taken from the base's AtlSelectedColumns at the moment Command is read.
			atlReplaceNulls.Columns = AtlSelectedColumns;
			return atlReplaceNulls;
		}
	}
}
