/*
 * Supplies a dataset-union command taken from AtlUnionDatasetSnippet, with the dataset image and
 * union-datasets descriptor.
 */
using Selmerel.Localization;
using Selmerel.Parsers.Atl;
using Selmerel.WindowsControls;
using System.Windows.Media;

namespace Selmerel.TransferFlowUI.Atl.Toolbar.AtlWizardCommands.AtlUnionControlsCommand;

public class AtlUnionFromDataset : AtlCommandControlBase
{
	public AtlUnionFromDataset()
	{
		base.Descriptor = Localizable.Commands.AtlUnionDatasets;
		ImageSource image = GetImage(Localizable.Images.DataSet36x36);
		object menuImage = image;
		base.ToolbarImage = image;
		base.MenuImage = menuImage;
	}

	/// <summary>
	/// A new snippet is created each time Command is read.
	/// </summary>
	protected override AtlCommand Command => new AtlUnionDatasetSnippet().SnippetCommand;
}
