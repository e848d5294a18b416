/*
 * Holds the sync entity list and the per-entity checks that run after the base entity
 * verification. Each rule adds an error under the entity's name instead of throwing. Upsert and
 * DiffProcessor need at least one key field, and DataDrivenStrategy needs a TriggerTable or
 * ChangeTable sync type. DimensionLoad needs a Dimension entity, and FactTableLoad needs a Fact or
 * Transaction entity.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Newtonsoft.Json;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer
{
    public class DataModelSyncEntityList : NamedObjectList<DataModelEntitySync>
    {
    }


    public class DataModelEntitySync : DataModelEntitySource
    {
        public override void Verify(DataModel2DocumentVerifier verifier, IDataModel sourceDataModel)
        {
            base.Verify(verifier, sourceDataModel);

            if ((DestinationType == DataModelEntitySyncDestType.DiffProcessor || DestinationType == DataModelEntitySyncDestType.Upsert)
                && KeyFields.Count == 0)
            {
                verifier.AddError(Name, Localizable.Messages.AtLeastOneKeyFieldMustBeSelectedForUpsert.Text);
            }

            if (DestinationType == DataModelEntitySyncDestType.DataDrivenStrategy &&
                SyncType != DataModelEntitySyncSourceType.TriggerTable && SyncType != DataModelEntitySyncSourceType.ChangeTable)
            {
                verifier.AddError(Name, Localizable.Messages.DataDrivenStrategyCanOnlyBeGeneratedWhenTriggerTableSourceTypeIsUsed.Text);
            }

            if (DestinationType == DataModelEntitySyncDestType.DimensionLoad && EntityType != DataModelEntityType.Dimension)
            {
                verifier.AddError(Name, string.Format(Localizable.Messages.DimensionLoadEntityP0IsNotADimension.Text, Name));
            }

            if (DestinationType == DataModelEntitySyncDestType.FactTableLoad && EntityType != DataModelEntityType.Fact && EntityType != DataModelEntityType.Transaction)
            {
                verifier.AddError(Name, string.Format(Localizable.Messages.FactLoadEntityP0IsNotADimension.Text, Name));
            }

            // Field maps are checked only when present, through an interpreter built from the
            // source entity's tree and the destination entity's tree in the verifier's model.
            if (Maps.Count > 0)
            {
                var uiController = new MapUiController(
                    sourceDataModel.GetMetaObjectTree(SourceEntity),
                    verifier.DataModel.GetMetaObjectTree(Name, true),
                    Maps);

                Maps.Verify(verifier, uiController.Interpreter);
            }
        }
    }
}
