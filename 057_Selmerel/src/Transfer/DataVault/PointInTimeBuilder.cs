/*
 * Builds a point-in-time (PiT) entity for a hub or bridge: one key taken from the hub, and one
 * load-date field per connected satellite. StartTask runs fixed steps, and each step depends on
 * the ones before it. The entity is created first, then it gets the hub's primary keys, then each
 * satellite's load-date and multi-active fields. Relationships are added only after that, because
 * they look up those copied fields on the entity. Satellites is recomputed from the traverser on
 * each access rather than stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer.DataVault
{
    public class PointInTimeBuilder : BusinessVaultEntityBuilder
    {
        public DataModelItemDataEntityTable Hub { get; }

        public IEnumerable<DataModelItemDataEntityTable> Satellites => Traverser.GetConnectedSatellites(Hub);

        protected override string EntityName { get; }

        protected override string Keyword => "PiT";

        /// <summary>
        /// When no PiT name is given, the name is the hub's name plus Suffix, so hub "Customer"
        /// gives "Customer" + Suffix.
        /// </summary>
        public PointInTimeBuilder(DataModelDocument document, string actionName, string description, string? pitName = null) : base(document, description)
        {
            var hub = GetItemData(actionName) ?? throw new InvalidOperationException(string.Format(Strings.P0IsNotSet, nameof(actionName)));
            // Only DvHub or Bridge entities are accepted. Anything else raises ArgumentException
            // naming both allowed types joined by " or " and the type actually found.
            if (!(hub.EntityType is DataModelEntityType.DvHub or DataModelEntityType.Bridge) )
            {
                throw new ArgumentException(
                    string.Format(
                        Messages.ExpectedP0GotP1.Text, 
                        DataModelEntityType.DvHub.GetDescription() + " or " + DataModelEntityType.Bridge.GetDescription(), hub.EntityType));

            }

            Hub = hub;
            EntityName = pitName ?? Hub.Name + Suffix;
        }

        public override void StartTask()
        {
            AddEntity();
            AddHubKey();
            AddSatelliteFields();
            AddRelationship();
            // Called with Entity and true after the fields and relationships are in place.
            AddEntityLoadDtsKey(Entity, true);
            MergeTransactionsInUndoStack();
            RaiseProgressEvent(string.Format(Strings.AddedPiTEntityP0, EntityName), true);
        }

        private void AddRelationship()
        {
            RaiseProgressEvent(Strings.AddRelationship, false);

            // The primary relationship links the new PiT entity to the hub. It is appended after
            // the satellite relationships, and every relationship is passed through MarkAsGhost.
            var primaryRelationship = CreatePrimaryRelationshipItem(GetItemData(EntityName) ?? throw new ArgumentNullException(), Hub);
            var relationships = Satellites.Select(satellite =>
                {
                    var relationship = GetRelationship(Entity, satellite);
                    // A satellite with no load-date field is skipped by AddSatelliteLoadDtsFields
                    // but makes this step throw.
                    var loadDtsField = GetEntityLoadDtsField(satellite) ?? throw new InvalidOperationException(Messages.SatelliteMustHaveLdtsField.Text);
                    // The satellite's load-date field becomes the parent side, and its copy on the
                    // PiT entity becomes the child side.
                    var correspondingEntityField = GetCorrespondingEntityField(Entity, loadDtsField);
                    relationship.Elements.Add(new FlowDocumentRelationshipElement
                    {
                        ParentElement = loadDtsField.Name,
                        ParentElementId = loadDtsField.UniqueId,
                        ChildElement = correspondingEntityField.Name,
                        ChildElementId = correspondingEntityField.UniqueId,
                    });

                    AddMultiActiveFieldsToRelationship(relationship, satellite, loadDtsField);
                    
                    return relationship;
                    
                })
                .Append(primaryRelationship)
                .Select(MarkAsGhost);

            // The relationships are added without the merger's checks and repairs.
            Modifier.AddRelationshipsWithoutChecksAndRepairs(relationships);
        }

        private void AddSatelliteFields()
        {
            // Conflicting satellite table names stop the build before any satellite field is
            // added.
            if (AreTableNamesConflicting(Satellites))
            {
                throw new InvalidOperationException(Messages.SatelliteTableNamesConflict.Text);
            }

            foreach (var satellite in Satellites)
            {
                AddSatelliteLoadDtsFields(satellite);
                AddMultiActiveFields(satellite);
            }
        }

        private void AddMultiActiveFields(DataModelItemDataEntityTable satellite)
        {
            // Each multi-active field of the satellite is copied onto the PiT entity under its own
            // name and column name, keeping the MultiActive type.
            var multiActiveFields = GetEntityMultiActiveFields(satellite).ToList();
            multiActiveFields.ForEach(field =>
                AddField(
                    field, 
                    Entity, 
                    new FieldOptions(
                        scdFieldType: ScdFieldType.MultiActive,
                        columnName: field.ColumnName,
                        fieldName: field.Name, 
                        isAddedByWizard: true
                )));
        }

        private IEnumerable<DbLayoutField> GetEntityMultiActiveFields(DataModelItemDataEntityTable satellite)
        {
            return satellite.DbFields.Where(f => f.ScdFieldType == ScdFieldType.MultiActive);
        }

        private void AddSatelliteLoadDtsFields(DataModelItemDataEntityTable satellite)
        {
            // Returns without adding anything when the satellite has no load-date field.
            var loadDts = GetEntityLoadDtsField(satellite);
            if (loadDts == null)
            {
                return;
            }

            // The copy is not a key. Its field and column names are derived from the satellite, so
            // each satellite gets a distinct load-date column.
            AddField(
                loadDts,
                Entity,
                new FieldOptions(
                    isKey: false,
                    scdFieldType: ScdFieldType.Loaded,
                    isAddedByWizard: true,
                    columnName: GetEntityLoadDtsColumnName(satellite),
                    fieldName: GetEntityLoadDtsFieldName(satellite)
                ));
        }

        private void AddHubKey()
        {
            RaiseProgressEvent(Messages.AddingP0PrimaryKeyFieldToP1.Text, Hub.Name, EntityName);

            var item = GetItemData(EntityName);
            if (item == null)
            {
                throw new InvalidOperationException();
            }

            // Each hub primary key is copied as a key field and keeps its own SCD field type.
            var hubKeys = GetPrimaryKeys(Hub);
            hubKeys.ForEach(pk =>
            {
                AddField(pk, item, new FieldOptions(isKey: true, scdFieldType: pk.ScdFieldType));
            });
        }

        private void AddEntity()
        {
            RaiseProgressEvent(Messages.AddingPointInTimeTableForHubP0.Text, Hub.Name);
            // On refresh the existing entity is reused: nothing is created and FirstTransactionId
            // stays unchanged.
            if (IsRefreshing)
            {
                return;
            }

            // Outside a refresh, an existing PiT entity for the hub is an error rather than being
            // rebuilt.
            if (EntityExists())
            {
                throw new InvalidOperationException(string.Format(Messages.EntityP0AlreadyExistsInTheModel.Text, EntityName));
            }

            // The current transaction's id is recorded before the entity is added.
            FirstTransactionId = Modifier.Txn.UniqueId;
            var action = AddEntity(EntityName, DataModelEntityType.PointInTime, Actions[Hub.Name]);
            SetDimensionTypeToTime(action);
        }

        protected override DataModelItemDataEntityTable GetEntity()
        {
            // Returns the first PiT entity connected to the hub, or null when there is none.
            return Traverser.GetBusinessVaultEntity(Hub, DataModelEntityType.PointInTime).FirstOrDefault();
        }

        private void AddMultiActiveFieldsToRelationship(FlowDocumentItemRelationship relationship, DataModelItemDataEntityTable satellite, DbLayoutField parentKey)
        {
            var multiActiveFields = GetEntityMultiActiveFields(satellite).ToList();
            // Each multi-active field adds one more element whose parent is the satellite's
            // load-date field (parentKey) and whose child is the field's copy on the PiT entity.
            multiActiveFields.ForEach(field =>
                {
                    var correspondingEntityField = GetCorrespondingEntityField(Entity, field);
                    relationship.Elements.Add(new FlowDocumentRelationshipElement
                    {
                        ParentElement = parentKey.Name,
                        ParentElementId = parentKey.UniqueId,
                        ChildElement = correspondingEntityField.Name,
                        ChildElementId = correspondingEntityField.UniqueId,
                    });
                });
        }
    }
}
