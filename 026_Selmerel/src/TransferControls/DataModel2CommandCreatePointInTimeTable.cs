using System;
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls;

/// <summary>
///	Command wrapper for creating Point-In-Time tables for selected data model entity
/// </summary>
internal class DataModel2CommandCreatePointInTimeTable : DataModel2CommandWithTraversal
{
	/// <summary>
	/// Returns true if popup switch is on and command for Create Point-In-Time tables is enabled
	/// otherwise returns false
	/// </summary>
	public override bool PopupEnabled => base.PopupEnabled && IsEnabled();
	
	/// <summary>
	/// Initializes Create Point-In-Time tables command
	/// </summary>
	public DataModel2CommandCreatePointInTimeTable()
	{
		Descriptor = Localizable.Commands.DatamodelCreatePointInTimeTable;
		MenuImage = ToolbarImage =  IconManager.GetImage(Localizable.Images.DataModeDatTimeRelationship);
	}

	/// <summary>
	/// Validates whether the selected action is for Point-In-Time entity and shows error message
	/// Calls <see cref="DiagramViewDataModel.AddPointInTimeEntity"/> to create Point-In-Time tables for selected action
	/// </summary>
	protected override void Perform()
	{
		try
		{
			DiagramViewDataModel.AddPointInTimeEntity(SelectedAction.Name);
		}
		catch (Exception ex) when (ex is ArgumentException or InvalidOperationException)
		{
			InfoBoxWPF.ShowError(ex.Message);
		}
	}

	/// <summary>
	/// Determines whether creation of Point-In-Time tables is enabled
	/// </summary>
	/// <returns>True if the data model entity is Hub/Link with more than one satellite and does not have an existing Point-In-Time table otherwise returns false</returns>
	private bool IsEnabled()
	{
		// Only a single selection qualifies.
		if (SelectedActions.Length != 1)
		{
			return false;
		}

		var entity = SelectedActions.First().ItemData as DataModelItemDataEntityTable;

		// The null check is included here: a non-entity item fails the pattern as well.
		if (entity is not { EntityType: DataModelEntityType.DvHub or DataModelEntityType.DvLink })
		{
			return false;
		}

		// A fresh traverser is built on every enable check, so it reflects the current model
		// state.
		Traverser = new DataModelTraverser<DataModelItemDataEntityTable>(DataModelDocument);
		if (!IsMoreThanOneSatellite(entity))
			return false;

		// Enabled only when no Point-In-Time table exists yet; one Hub or Link gets at most one.
		return
			Traverser.GetBusinessVaultEntity(entity, DataModelEntityType.PointInTime).FirstOrDefault() == null;
	}

	private bool IsMoreThanOneSatellite(DataModelItemDataEntityTable entity)
	{
		// Two or more satellites are needed; with one or none the command stays off.
		int satellites = Traverser.GetConnectedSatellites(entity).Count();
		return satellites > 1;
	}
}
