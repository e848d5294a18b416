/*
 * A meta-tree command that calls Tree.AddReferenced on the selected node, uses the
 * referenced-object icon, and is enabled only while an object node is selected.
 */
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.Controls.DataTransfer.Wizards;

public class MetaTreeCommandAddReferencedWPF : MetaTreeCommandBaseWPF
{
	public MetaTreeCommandAddReferencedWPF()
	{
		Descriptor = Localizable.Commands.MetaTreeCommandAddReferenced;
		var img = IconManager.GetImage(Localizable.Images.RuleReferencedObject16);
		MenuImage = ToolbarImage = img;
	}

	public override bool Enabled => IsObjectSelected;

	protected override void Perform()
	{
		Tree.AddReferenced();
	}
}
