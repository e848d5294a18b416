/*
 * Supplies an inner-join command whose joined input is an embedded read from the source identified
 * as "[SharedConnectionName]".
 */
using Selmerel.Localization;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine;
using System.Windows.Media;

namespace Selmerel.TransferFlowUI.Atl.Toolbar.AtlWizardCommands.AtlJoinControlsCommand;

public class AtlJoinFromSource : AtlCommandControlBase
{
	public AtlJoinFromSource()
	{
		base.Descriptor = Localizable.Commands.AtlJoinSources;
		ImageSource image = GetImage(Localizable.Images.Source36x36);
		object menuImage = image;
		base.ToolbarImage = image;
		base.MenuImage = menuImage;
	}

	protected override AtlCommand Command
	{
		get
		{
			// The second constructor argument is passed as null, and IsEmbedded marks the read as
			// part of the join.
			AtlReadFromSource source = new AtlReadFromSource(new AeIdentifier("[SharedConnectionName]"), null)
			{
				IsEmbedded = true
			};
			// A new join with no keys is returned on each get.
			return new AtlJoin(source, new AtlSelectedKeys(), AtlJoinType.Inner);
		}
	}
}
