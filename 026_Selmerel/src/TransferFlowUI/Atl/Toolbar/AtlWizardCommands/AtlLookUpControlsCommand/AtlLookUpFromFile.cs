/*
 * Supplies a lookup command assembled from three static builders. The first is an embedded read of
 * an Excel file at the default path. The second gives the two return columns "ColumnName1" and
 * "ColumnName2". The third gives a single key that pairs "<LeftKey>" with "<RightKey>". Each read
 * of Command builds every part anew.
 */
using System.Collections.Generic;
using System.Windows.Media;
using Selmerel.Localization;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine;

namespace Selmerel.TransferFlowUI.Atl.Toolbar.AtlWizardCommands.AtlLookUpControlsCommand;

public class AtlLookUpFromFile : AtlCommandControlBase
{
	public AtlLookUpFromFile()
	{
		base.Descriptor = Localizable.Commands.AtlLookUpFile;
		ImageSource image = GetImage(Localizable.Images.File36x36);
		object menuImage = image;
		base.ToolbarImage = image;
		base.MenuImage = menuImage;
	}

	protected override AtlCommand Command => BuildLookUpFromFile();

	private static AtlReadFromFile BuildReadFileCommand()
	{
		return new AtlReadFromFile(new AtlExcelFileInfo(new AtlExpression(GetDefaultFilePathConstant())))
		{
			IsEmbedded = true
		};
	}

	private static AtlSelectedColumns BuildSelectedColumns()
	{
		// The interpolation gives "ColumnName1" here and "ColumnName2" on the next line.
		string name = $"ColumnName{1}";
		string name2 = $"ColumnName{2}";
		return new AtlSelectedColumns(new List<AtlColumn>
		{
			new AtlColumn(new AeIdentifier(name)),
			new AtlColumn(new AeIdentifier(name2))
		});
	}

	private static AtlSelectedKeys BuildSelectedKeys()
	{
		// This local helper wraps a column name in a dataset column key, so both sides of the key
		// are built the same way.
		AtlDatasetColumnKey GetDatasetColumnKey(string name)
		{
			return new AtlDatasetColumnKey
			{
				Column = new AtlColumn(new AeIdentifier(name))
			};
		}
		AtlDatasetColumnKey left = GetDatasetColumnKey("<LeftKey>");
		AtlDatasetColumnKey right = GetDatasetColumnKey("<RightKey>");
		// The list holds exactly one key: the left and right column keys paired together.
		return new AtlSelectedKeys(new List<AtlKey> { new AtlKey(left, right) });
	}

	private static AtlLookup BuildLookUpFromFile()
	{
		// The read, the return columns and the keys are built separately and then passed to the
		// AtlLookup constructor in that order.
		AtlReadFromFile readCommand = BuildReadFileCommand();
		AtlSelectedColumns returnColumns = BuildSelectedColumns();
		AtlSelectedKeys keys = BuildSelectedKeys();
		return new AtlLookup(readCommand, returnColumns, keys);
	}
}
