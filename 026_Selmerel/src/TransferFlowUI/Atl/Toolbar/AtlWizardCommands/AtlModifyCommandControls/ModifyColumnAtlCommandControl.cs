/*
 * Supplies a modify-column command built on the first node, or on a new column with an empty name
 * when there are no nodes, after giving that column a starting expression.
 */
using System.Linq;
using System.Windows.Media;
using Selmerel.Localization;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine;

namespace Selmerel.TransferFlowUI.Atl.Toolbar.AtlWizardCommands.AtlModifyCommandControls;

public class ModifyColumnAtlCommandControl : AtlCommandControlBase
{
	/// <summary>
	/// This control reports SupportsDefaultColumn as true.
	/// </summary>
	protected override bool SupportsDefaultColumn => true;

	public ModifyColumnAtlCommandControl()
	{
		base.Descriptor = Localizable.Commands.AtlModifyColumn;
		ImageSource image = GetImage(Localizable.Images.Modify36x36);
		object menuImage = image;
		base.ToolbarImage = image;
		base.MenuImage = menuImage;
	}

	/// <summary>
	/// This is virtual, so a subclass can choose a different starting expression; the default is
	/// the identifier "true".
	/// </summary>
	public virtual void IntializeModifyOperation(AtlColumn column)
	{
		column.Expression = new AtlExpression(new AeIdentifier("true"));
	}

	protected override AtlCommand Command
	{
		get
		{
			// FirstOrDefault returns null on an empty Nodes, and that null triggers the fallback
			// column.
			AtlColumn atlColumn = Nodes.FirstOrDefault() ?? new AtlColumn(string.Empty);
			IntializeModifyOperation(atlColumn);
			return new AtlModifyColumn(atlColumn);
		}
	}
}
