/*
 * A meta-tree command that calls Tree.AddChild on the selected node, uses the object-collection
 * icon, and is enabled only while an object node is selected.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.Controls.DataTransfer.Wizards;

public class MetaTreeCommandAddChild : MetaTreeCommandBaseWPF
{
	public MetaTreeCommandAddChild()
	{
		Descriptor = Localizable.Commands.MetaTreeCommandAddChild;
		var img = IconManager.GetImage(Localizable.Images.RuleObjectCollection16);
		MenuImage = ToolbarImage = img;
	}

	public override bool Enabled => IsObjectSelected;

	protected override void Perform()
	{
		Tree.AddChild();
	}
}
