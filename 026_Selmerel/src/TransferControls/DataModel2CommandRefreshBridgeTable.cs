using System;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls;

/// <summary>
/// Command class for recreating Bridge table for selected data model entity
/// </summary>
internal class DataModel2CommandRefreshBridgeTable : DataModel2CommandBase
{
	/// <summary>
	/// Initializes recreate Bridge table command
	/// </summary>
	public DataModel2CommandRefreshBridgeTable()
	{
		Descriptor = Localizable.Commands.DatamodelRecreateBridgeTable;
		MenuImage = ToolbarImage =  IconManager.GetImage(Localizable.Images.Refresh16);

	}

	/// <summary>
	/// Validates whether the selected action is a Bridge table and if not then shows error otherwise
	/// Calls <see cref="DiagramViewDataModel.RefreshDvBridgeEntity"/> to Recreate Bridge table for selected action
	/// </summary>
	protected override void Perform()
	{
		try
		{
			// Checked at run time and not in PopupEnabled, so the menu item shows for any entity
			// and reports a message instead.
			if (SelectedAction.ItemData is not DataModelItemDataEntityTable entity || entity.EntityType != DataModelEntityType.Bridge)
			{
				throw new InvalidOperationException(Localizable.Messages.SelectedEntityIsNotABridgeTable.Text);
			}

			// Only a Bridge entity reaches this point.
			DiagramViewDataModel.RefreshDvBridgeEntity(entity);
		}
		catch (Exception ex) when (ex is ArgumentException or InvalidOperationException)
		{
			InfoBoxWPF.Show(ex.Message);
		}
	}
}
