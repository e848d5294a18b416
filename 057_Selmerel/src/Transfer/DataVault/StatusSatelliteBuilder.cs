/*
 * Builds a status tracking satellite under an existing hub or link. The constructor checks the
 * parent by name and fixes the satellite's name, and StartTask then runs the build steps in a
 * fixed order: create the entity (skipped when refreshing), copy the parent's hash surrogate key,
 * add load timestamp and load source keys, add a one-character status column, and link the
 * satellite back to the parent. Each step adds to the base class's Entity, so entity creation must
 * run first. The steps' transactions are merged in the undo stack at the end.
 */
using System;
using System.Linq;
using Selmerel.Core;
using Selmerel.DataModel;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer.DataVault
{
    /// <summary>
    /// A class to build a status tracking satellite.
    /// </summary>
    public class StatusSatelliteBuilder : BusinessVaultEntityBuilder
    {
        private DataModelItemDataEntityTable HubOrLink { get; }
        protected override string Keyword => "StatusSat";
        protected override string EntityName { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="StatusSatelliteBuilder"/> class.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="parentRawVaultEntityName">The hub or link to which the satellite is to be attached.</param>
        /// <param name="existingEntityName">The status satellite's name if it exists..</param>
        /// <exception cref="System.ArgumentNullException">parentRawVaultEntityName</exception>
        /// <exception cref="System.ArgumentException"></exception>

        public StatusSatelliteBuilder(DataModelDocument document, string parentRawVaultEntityName, string existingEntityName = null)
            : base(document, "Building status tracking satellite")
        {
            // The null check comes before the lookup, so a null name is reported as
            // ArgumentNullException and an unknown name as the ArgumentException below.
            ArgumentNullException.ThrowIfNull(parentRawVaultEntityName, nameof(parentRawVaultEntityName));

            HubOrLink = GetItemData(parentRawVaultEntityName)
                      ?? throw new ArgumentException(string.Format(Messages.EntityP0DoesNotExistInTheModel.Text, parentRawVaultEntityName), nameof(parentRawVaultEntityName));

            // Other entity types are rejected even when they exist in the model.
            if (HubOrLink.EntityType is not (DataModelEntityType.DvHub or DataModelEntityType.DvLink))
                throw new ArgumentException(Messages.SatelliteIsNotConnectedToHubOrLink.Text, nameof(parentRawVaultEntityName));

            // A supplied name wins; otherwise the parent's name gets the base class Suffix
            // appended, so parent Customer yields Customer followed by that suffix.
            EntityName = existingEntityName ?? HubOrLink.Name + Suffix;
        }

        /// <summary>
        /// Gets the entity.
        /// </summary>
        /// <returns></returns>
        protected override DataModelItemDataEntityTable GetEntity()
        {
            // Takes the first status tracking satellite connected to the parent, or null when none
            // is connected.
            return Traverser.GetConnectedEntities(HubOrLink, DataModelEntityType.StatusTrackingSatellite).FirstOrDefault();
        }

        /// <summary>
        /// Starts the task.
        /// </summary>
        public override void StartTask()
        {
            // Later steps depend on earlier ones: fields need Entity to exist, and AddRelationship
            // looks up the parent key that AddPrimaryHashKey copies.
            AddEntity();
            AddPrimaryHashKey();
            AddEntityLoadDtsKey(Entity, true);
            AddEntityLoadSourceKey(Entity);
            AddStatusFlag();
            AddRelationship();
            MergeTransactionsInUndoStack();
        }

        /// <summary>
        /// Adds the entity.
        /// </summary>
        /// <exception cref="System.InvalidOperationException"></exception>
        private void AddEntity()
        {
            RaiseProgressEvent(Strings.AddingStatusTrackingSatelliteP0, false, TraceSeverity.Info);

            // On refresh the existing satellite is reused, so neither the existence check nor
            // entity creation runs.
            if (IsRefreshing)
                return;

            if (EntityExists())
                throw new InvalidOperationException(string.Format(Messages.EntityP0AlreadyExistsInTheModel.Text, EntityName));

            // The modifier's transaction is registered before the entity is added, so this
            // addition joins the same transaction.
            SetFirstTransaction(Modifier.Txn);
            var action = AddEntity(EntityName, DataModelEntityType.StatusTrackingSatellite, Actions[HubOrLink.Name]);
            SetDimensionTypeToTime(action);
        }

        /// <summary>
        /// Adds the primary hash key.
        /// </summary>
        private void AddPrimaryHashKey()
        {
            RaiseProgressEvent(Strings.AddingPrimaryHashKey, false);
            // First throws if none of the parent's primary keys is a hash surrogate key; the copy
            // keeps that key's SCD field type.
            var keyToCopy = DataVaultEntityBuilder.GetPrimaryKeys(HubOrLink).First(f => f.ScdFieldType is ScdFieldType.HashSurrogateKey);
            AddField(keyToCopy, Entity, new(true, keyToCopy.ScdFieldType, true));
        }

        /// <summary>
        /// Adds the status flag.
        /// </summary>
        private void AddStatusFlag()
        {
            RaiseProgressEvent(Strings.AddingStatusFlag, false);

            // A non-null, one-character string column holds the status flag value.
            var field = new DbLayoutField { Name = Strings.Status, ColumnName = Strings.Status, AllowsNull = false, DataType = DataType.String, Length = 1, CoreDbType = CoreDbType.NVarChar };

            // The provider's type processor maps this abstract type to the document database's
            // native type name.
            field.DbDataTypeName = DbInfo.GetProvider().DbTypeProcessor.GetDbDataType(field, DbInfo).Name;
            AddField(field, Entity, new(false, ScdFieldType.StatusFlag, false));
        }

        /// <summary>
        /// Adds the relationship.
        /// </summary>
        private void AddRelationship()
        {
            RaiseProgressEvent(Strings.AddRelationship, false);

            var orchestrationField = DataVaultEntityBuilder.GetPrimaryKeys(HubOrLink).First(f => f.ScdFieldType is ScdFieldType.HashSurrogateKey);
            // Expects an entry for the parent's hash key; the relationship element below pairs
            // that parent key with this twin field in the satellite.
            var instanceTwin = RawVaultToBusinessVaultFields[orchestrationField];

            var relationshipItem = CreatePrimaryRelationshipItem(Entity, HubOrLink).MarkAsGhost();
            relationshipItem.Elements.Add(new FlowDocumentRelationshipElement
            {
                ParentElement = orchestrationField.Name,
                ParentElementId = (IdRef)orchestrationField.UniqueId,
                ChildElement = instanceTwin.Name,
                ChildElementId = (IdRef)instanceTwin.UniqueId
            });
            Modifier.AddRelationshipWithoutChecksAndRepairs(relationshipItem); //the original table hasn't been saved
        }

        /// <summary>
        /// Adds the record hash key.
        /// </summary>
        private void AddRecordHashKey()
        {
            RaiseProgressEvent(Strings.AddingRecordHashKey, false);
            // A 32-character fixed-length string column holds the record hash.
            var field = new DbLayoutField { Name = Strings.HashDiff, ColumnName = Strings.HashDiff, AllowsNull = false, DataType = DataType.String, Length = 32, CoreDbType = CoreDbType.Char };

            field.DbDataTypeName = DbInfo.GetProvider().DbTypeProcessor.GetDbDataType(field, DbInfo).Name;
            AddField(field, Entity, new(false, ScdFieldType.SatelliteHash, false));
        }
    }
}
