/*
 * Supplies a union command whose only input is an embedded read of an Excel file at the default
 * path.
 */
using System.Windows.Media;
using Selmerel.Localization;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine;

namespace Selmerel.TransferFlowUI.Atl.Toolbar.AtlWizardCommands.AtlUnionControlsCommand;

public class AtlUnionFromFile : AtlCommandControlBase
{
	public AtlUnionFromFile()
	{
		base.Descriptor = Localizable.Commands.AtlUnionFiles;
		ImageSource image = GetImage(Localizable.Images.File36x36);
		object menuImage = image;
		base.ToolbarImage = image;
		base.MenuImage = menuImage;
	}

	/// <summary>
	/// Every read of Command builds a fresh union.
	/// </summary>
	protected override AtlCommand Command => BuildUnionFromFile();

	private static AtlUnion BuildUnionFromFile()
	{
		// The path comes from GetDefaultFilePathConstant, and the read is marked embedded in the
		// union.
		return new AtlUnion(new AtlReadFromFile(new AtlExcelFileInfo(new AtlExpression(GetDefaultFilePathConstant())))
		{
			IsEmbedded = true
		});
	}
}
