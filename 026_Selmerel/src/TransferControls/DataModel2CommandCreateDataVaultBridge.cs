using System;
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls;

/// <summary>
/// This command creates a Bridge Table entity for a given Hub or Satellite entity using selected satellite entities.
/// If User selects a Hub entity the satellite entities connected to the hub entity will be used for bridging.
/// Through this command, the resultant bridge table can be configured to be connected to or tracking the Hub table.
/// Creation of bridge table without a Hub or Satellite entity is not supported, such a wildcard bridge table can still
/// be created on Logical data model and executed using Inherit Mapping Wizard by converting Inherited Mapping's source
/// table into a bridge table.
/// </summary>
internal class DataModel2CommandCreateDataVaultBridge : DataModel2CommandBase
{
    /// <summary>
    /// The class summary mentions Satellites, but the enable check below admits only Hub
    /// selections.
    /// </summary>
    public DataModel2CommandCreateDataVaultBridge()
    {
        Descriptor = Localizable.Commands.DataModelCreateDataVaultBridge;
        MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.DataprepJoinDataset);
    }

    /// <summary>
    /// Returns true if command is enabled for current context (selected actions)
    /// </summary>
    public override bool PopupEnabled => base.PopupEnabled && SelectedActions.Length > 1 && IsAllHubs();

    /// <summary>
    /// Returns true if command is enabled for current context (selected actions)
    /// </summary>
    public override bool Enabled => base.Enabled && PopupEnabled;


    /// <summary>
    /// Implements logic for creating Bridge Table from selected Hub or Satellite entities in given DataModelView control
    /// </summary>
    protected override void Perform()
    {
			try
			{
				// The full selection is passed; validation failures arrive as exceptions and are
				// shown as messages.
				DiagramViewDataModel.AddDataVaultBridgeEntity(SelectedActions);
			}
			catch (Exception ex) when (ex is ArgumentException or InvalidOperationException)
			{
				InfoBoxWPF.Show(ex.Message);
			}
    }

    /// <summary>
    /// Determines whether all multi-selected actions are Hub
    /// </summary>
    /// <returns>True if all the selected entities are Hub otherwise returns false</returns>
    private bool IsAllHubs() =>
      SelectedActions.Where(item
          => item.ItemData as DataModelItemDataEntityTable is
          {
              EntityType: DataModelEntityType.DvHub
          })
          .Count()
      == SelectedActions.Count();
}
