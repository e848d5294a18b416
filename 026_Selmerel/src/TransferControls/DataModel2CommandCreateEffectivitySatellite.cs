using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls;

/// <summary>
/// Command class for creating Effectivity Satellite for selected data model entity
/// </summary>
internal class DataModel2CommandCreateEffectivitySatellite : DataModel2CommandBase
{
	/// <summary>
	/// Initializes create Effectivity Satellite command
	/// </summary>
	public DataModel2CommandCreateEffectivitySatellite()
	{
		Descriptor = Localizable.Commands.DatamodelCreateEffectivitySatellite;
		MenuImage = ToolbarImage =  IconManager.GetImage(Localizable.Images.ItemCheckedOut16);
	}

	/// <summary>
	/// Returns true if popup switch is on and command for creating Effectivity Satellite is enabled otherwise returns false
	/// </summary>
	public override bool PopupEnabled => base.PopupEnabled && IsEnabled();

	/// <summary>
	/// Validates whether the command for Effectivity table creation is enabled
	/// </summary>
	public override bool Enabled => base.Enabled && PopupEnabled;

	/// <summary>
	/// Determines whether table is Dv Link for Effectivity Satellite creation
	/// </summary>
	/// <returns>True if selected table is DV Link otherwise returns false</returns>
	private bool IsEnabled()
	{
		// Exactly one selected action is required.
		if (SelectedActions.Length != 1)
		{
			return false;
		}

		var entity = SelectedActions.First().ItemData as DataModelItemDataEntityTable;

		// A Link carrying a RelatedEntitySk field, such as one made transactional, gets no
		// Effectivity Satellite.
		return 
			entity is { EntityType: DataModelEntityType.DvLink } 
			&& !entity.DbFields.Any(field => field.ScdFieldType is ScdFieldType.RelatedEntitySk);
	}
}
