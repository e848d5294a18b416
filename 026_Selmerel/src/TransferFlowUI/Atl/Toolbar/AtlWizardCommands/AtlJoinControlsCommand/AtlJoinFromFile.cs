/*
 * Supplies an inner-join command whose joined input is an embedded read of an Excel file at the
 * default path.
 */
using Selmerel.Localization;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine;
using System.Windows.Media;

namespace Selmerel.TransferFlowUI.Atl.Toolbar.AtlWizardCommands.AtlJoinControlsCommand;

public class AtlJoinFromFile : AtlCommandControlBase
{
	public AtlJoinFromFile()
	{
		base.Descriptor = Localizable.Commands.AtlJoinFiles;
		ImageSource image = GetImage(Localizable.Images.File36x36);
		object menuImage = image;
		base.ToolbarImage = image;
		base.MenuImage = menuImage;
	}

	/// <summary>
	/// Every read of Command builds a fresh join through the static builder.
	/// </summary>
	protected override AtlCommand Command => BuildJoinFromFile();

	private static AtlJoin BuildJoinFromFile()
	{
		// The path expression comes from GetDefaultFilePathConstant; the join starts with an empty
		// key set and the Inner join type.
		return new AtlJoin(new AtlReadFromFile(new AtlExcelFileInfo(new AtlExpression(GetDefaultFilePathConstant())))
		{
			IsEmbedded = true
		}, new AtlSelectedKeys(), AtlJoinType.Inner);
	}
}
