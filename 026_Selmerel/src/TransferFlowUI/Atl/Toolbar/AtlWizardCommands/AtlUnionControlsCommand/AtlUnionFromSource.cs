/*
 * Supplies a source-union command taken from AtlUnionSourceSnippet, with the source image and
 * union-sources descriptor.
 */
using System.Windows.Media;
using Selmerel.Localization;
using Selmerel.Parsers.Atl;
using Selmerel.WindowsControls;

namespace Selmerel.TransferFlowUI.Atl.Toolbar.AtlWizardCommands.AtlUnionControlsCommand;

public class AtlUnionFromSource : AtlCommandControlBase
{
	public AtlUnionFromSource()
	{
		base.Descriptor = Localizable.Commands.AtlUnionSources;
		ImageSource image = GetImage(Localizable.Images.Source36x36);
		object menuImage = image;
		base.ToolbarImage = image;
		base.MenuImage = menuImage;
	}

	/// <summary>
	/// A new snippet is created each time Command is read.
	/// </summary>
	protected override AtlCommand Command => new AtlUnionSourceSnippet().SnippetCommand;
}
