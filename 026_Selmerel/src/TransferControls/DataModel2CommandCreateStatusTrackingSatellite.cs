/*
 * Provides two commands for status tracking satellites. The first creates one for a single
 * selected reference entity or load-dated hub, and is offered only when a traversal of the model
 * finds no existing satellite. The second refreshes the satellite for the selected action. Both
 * pass only ArgumentException and InvalidOperationException to an error box.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using System;
using System.Linq;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// This command is used to create status tracking satellite
    /// </summary>
    public class DataModel2CommandCreateStatusTrackingSatellite : DataModel2CommandWithTraversal
    {
        public DataModel2CommandCreateStatusTrackingSatellite()
        {
            Descriptor = Localizable.Commands.DataModelAddStatusTrackingSatellite;
            MenuImage = IconManager.GetImage(Localizable.Images.CacheStatus16);
        }

        #region Overridden Properties

        /// <summary>
        /// The inherited popup condition must hold as well.
        /// </summary>
        public override bool PopupEnabled => base.PopupEnabled && IsEnabled();

        #endregion

        protected override void Perform()
        {
            try
            {
                // With nothing selected the command does nothing.
                if (SelectedAction == null)
                {
                    return;
                }

                DiagramViewDataModel.AddStatusTrackingSatellite(SelectedAction.Name);
            }
            catch (Exception ex) when (ex is ArgumentException or InvalidOperationException)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }

        private bool IsEnabled()
        {
            // Exactly one selected action is required. Zero or several disable the entry.
            if (SelectedActions.Length != 1)
            {
                return false;
            }

            var itemData = SelectedActions.First().ItemData as DataModelItemDataEntityTable;

            // The entity type must be ReferenceEntity or DataVaultHubWithLoadDate. A null item
            // data or another type fails the pattern.
            if (itemData is not { EntityType: DataModelEntityType.ReferenceEntity or DataModelEntityType.DataVaultHubWithLoadDate })
            {
                return false;
            }

            // A new traverser is built for the document and stored in the inherited Traverser
            // property each time enablement is evaluated.
            Traverser = new DataModelTraverser<DataModelItemDataEntityTable>(DataModelDocument);

            var satelliteTable = Traverser
                .GetBusinessVaultEntity(itemData, DataModelEntityType.StatusTrackingSatellite)
                .FirstOrDefault();

            // The entry is offered only when the entity has no status tracking satellite yet, so
            // none is created twice.
            return satelliteTable == null;
        }
    }

    /// <summary>
    /// This command is used to refresh status tracking satellite
    /// </summary>
    public class DataModel2CommandRefreshStatusTrackingSatellite : DataModelGeneralCommandBase
    {
        public DataModel2CommandRefreshStatusTrackingSatellite()
        {
            Descriptor = Localizable.Commands.DataModelRefreshStatusTrackingSatellite;
            MenuImage = IconManager.GetImage(Localizable.Images.CacheStatus16);
        }

        protected override void Perform()
        {
            try
            {
                // The selected action itself is passed, not its name as in the create command.
                DiagramViewDataModel.RefreshStatusTrackingSatellite(SelectedAction);
            }
            catch (Exception ex) when (ex is ArgumentException or InvalidOperationException)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }
    }
}
