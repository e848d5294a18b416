/*
 * A command that asks in a yes/no box whether layout changes may be lost and, only on Yes,
 * rebuilds the layout through the layout editor; it is enabled when the editor reports
 * CanRefreshLayout.
 */
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;
using System.Windows;

namespace Selmerel.Controls.DataTransfer.Wizards;

public class MetaTreeCommandBuildLayoutFromSamplefileWPF : MetaTreeCommandBaseWPF
{
	public MetaTreeCommandBuildLayoutFromSamplefileWPF()
	{
		Name = "MetaTreeCommandBuildLayoutFromSpec";
		Descriptor = Commands.MetaTreeCommandBuildLayoutFromSampleFile;

		var img = IconManager.GetImage(Images.LayoutFromSpec16);
		MenuImage = ToolbarImage = img;
	}

	/// <summary>
	/// Reads MetaObjectBuilderControl without a null check, so it must be assigned before Enabled
	/// is queried.
	/// </summary>
	public override bool Enabled => MetaObjectBuilderControl.CanRefreshLayout;

	protected override void Perform()
	{
		var dr = InfoBoxWPF.ShowYesNo(Messages.YoumaylosesomeoftheChangesyoumadetothelayoutWouldyouliketoproceed.Text);
		if (dr != MessageBoxResult.Yes) return;
		MetaObjectBuilderControl.RefreshItemDataLayout();
	}
}
