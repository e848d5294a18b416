/*
 * Supplies an inner-join command whose joined input is an embedded read from a dataset identified
 * as "[DatasetName]".
 */
using Selmerel.Localization;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine;
using System.Windows.Media;

namespace Selmerel.TransferFlowUI.Atl.Toolbar.AtlWizardCommands.AtlJoinControlsCommand;

public class AtlJoinFromDataset : AtlCommandControlBase
{
	public AtlJoinFromDataset()
	{
		base.Descriptor = Localizable.Commands.AtlJoinDatasets;
		ImageSource image = GetImage(Localizable.Images.DataSet36x36);
		object menuImage = image;
		base.ToolbarImage = image;
		base.MenuImage = menuImage;
	}

	protected override AtlCommand Command
	{
		get
		{
			// Each get builds a new read command, so callers never share or mutate an earlier
			// instance.
			AtlReadFromDataset source = new AtlReadFromDataset(new AeIdentifier("[DatasetName]"))
			{
				IsEmbedded = true
			};
			// The join starts with an empty key selection.
			return new AtlJoin(source, new AtlSelectedKeys(), AtlJoinType.Inner);
		}
	}
}
