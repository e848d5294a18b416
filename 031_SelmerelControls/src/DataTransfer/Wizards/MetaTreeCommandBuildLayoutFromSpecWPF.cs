/*
 * An async command that confirms with the user, then opens the layout-spec builder dialog. When
 * that dialog is confirmed, it builds the layout from the spec through the layout editor. On every
 * path past the confirmation, it finishes by refreshing the editor's layout.
 */
using Selmerel.Controls.TransferControls;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;
using Selmerel.Transfer.UiSupport;
using Selmerel.WindowsControls;
using System.Threading.Tasks;
using System.Windows;

namespace Selmerel.Controls.DataTransfer.Wizards;

public class MetaTreeCommandBuildLayoutFromSpecWPF : MetaTreeCommandBaseWPF
{
	public MetaTreeCommandBuildLayoutFromSpecWPF()
	{
		Name = "MetaTreeCommandBuildLayoutFromSpec";
		Descriptor = Commands.MetaTreeCommandBuildLayoutFromSpec;

		var img = IconManager.GetImage(Images.LayoutFromSpec16);
		MenuImage = ToolbarImage = img;

		IsAsync = true;
    }

	public override bool Enabled => MetaObjectBuilderControl.CanBuildLayoutFromSpec;

	protected override async Task PerformAsync()
	{
		var result = InfoBoxWPF.ShowYesNo(Messages.YoumaylosesomeoftheChangesyoumadetothelayoutWouldyouliketoproceed.Text);

		if (result != MessageBoxResult.Yes)
		{
			return;
		}

        var layoutWindow = new LayoutSpecBuilderWPF()
		{
			DesignerContext = MetaObjectBuilderControl.DesignerContext, 
			ShowStartPositionIndexField = true,
			WindowStartupLocation = WindowStartupLocation.CenterOwner
		};

		// The new spec is assigned to both the dialog and the item's layout before the dialog
		// opens, so the layout's LayoutSpecInfo is replaced even if the dialog is cancelled.
		var specInfo = new LayoutSpecInfo();
		layoutWindow.LayoutSpecInfo = specInfo;
		MetaObjectBuilderControl.ItemData.Layout.LayoutSpecInfo = specInfo;

		if (layoutWindow.ShowDialog() == true)
		{
			await MetaObjectBuilderControl.BuildLayoutAsync(LayoutBuildingModes.FromSpec);
		}
		
		// Runs whether or not the spec dialog was confirmed.
		MetaObjectBuilderControl.RefreshItemDataLayout();
	}
}
