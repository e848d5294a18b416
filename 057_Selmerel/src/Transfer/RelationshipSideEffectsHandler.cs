/*
 * Adds a relationship between two entity-table actions of a document through a modifier, and
 * records which database fields the child entity gained from it. AddRelationship snapshots the
 * child's field names and builds a proposed relationship so a collision can be detected and passed
 * to a caller callback. It then removes the last checked-out item and performs the real add. New
 * fields collect in FieldsAdded, which AssignRelevantRolesToSideAffectFields later walks to set
 * SCD field types when both ends are Data Vault entities. NotifyObservers only forwards to the
 * modifier.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer
{
    public class RelationshipSideEffectsHandler
    {
        private DataModelDocumentBase Document { get; }
        private DataModelModifier Modifier { get; }

        public RelationshipSideEffectsHandler(DataModelDocumentBase document, string description) : this(document)
        {
            FirstTransaction = new FlowDocumentTransaction(description);
        }

        public RelationshipSideEffectsHandler(DataModelDocumentBase document, FlowDocumentTransaction txn) : this(document)
        {
            FirstTransaction = txn;
            // Replaces the modifier built by the chained constructor, which was bound to the
            // default transaction, so edits go into the supplied one.
            Modifier = new DataModelModifier(Document, txn);
        }

        private FlowDocumentTransaction FirstTransaction { get; } = new FlowDocumentTransaction();
        internal List<FieldRelationship> FieldsAdded { get; } = new List<FieldRelationship>();

        public RelationshipSideEffectsHandler(DataModelDocumentBase document, DataModelModifier modifier)
        {
            Document = document;
            Modifier = modifier;
        }

        /// <summary>
        /// The FirstTransaction initializer runs before this body, so the modifier created here is
        /// bound to that default transaction.
        /// </summary>
        private RelationshipSideEffectsHandler(DataModelDocumentBase document)
        {
            Document = document;
            Modifier = new DataModelModifier(Document, FirstTransaction);
        }

        public void AddRelationship(FlowDocumentItemRelationship relationship,
            Func<ForeignKeyCollisionInfo, bool> onCollisionHandler)
        {
            var parentAction = Document.Actions[relationship.ParentActionName];
            var childAction = Document.Actions[relationship.ChildActionName];

            // Both actions must carry entity-table data; anything else raises a plain Exception
            // with a localized message.
            if (parentAction.ItemData is not DataModelItemDataEntityTable parentEntity ||
                childAction.ItemData is not DataModelItemDataEntityTable childEntity)
            {
                throw new Exception(Localizable.Messages.ParentOrChildActionNotFoundInRelationship.Text);
            }

            // ToList copies the current fields, so the later name comparison sees the state before
            // the relationship was added.
            var childBeforeFields = childEntity.DbFields.ToList();

            Modifier.BuildProposedRelationship(relationship);
            var collisionInfo = ForeignKeyCollisionInfo.Create(relationship, childEntity);
            // A collision is only offered for resolution when a handler is given; with a null
            // handler the collision info goes straight to AddRelationship.
            if (collisionInfo is not null && onCollisionHandler is not null)
            {
                var resolved = onCollisionHandler(collisionInfo);
                // A false result cancels before RemoveLastAddedCheckedOutItem and the real add
                // run, and nothing is recorded in FieldsAdded.
                if (!resolved)
                {
                    throw new OperationCanceledException(Localizable.Messages.CollisionIsNotSolved.Text);
                }
            }

            Modifier.RemoveLastAddedCheckedOutItem();
            Modifier.AddRelationship(relationship, collisionInfo, false, false);
            
            var childAfterFields = Modifier.GetWorkingItemData(relationship.ChildActionName).DbFields.ToList();
            // Fields are compared by name only: before {Id, Name} and after {Id, Name, HubKey}
            // records just HubKey, and a changed field whose name already existed is not counted.
            var fieldDifferences = childAfterFields.Where(afterField => !childBeforeFields.Select(beforeField => beforeField.Name).Contains(afterField.Name)).ToList();
      
            FieldsAdded.AddRange(fieldDifferences.Select(field => new FieldRelationship(field, parentEntity, childEntity))); 


        }
        
        /// <summary>
        /// Entries are never cleared, so fields from every earlier AddRelationship call are
        /// processed, and calling this twice processes them again.
        /// </summary>
        public void AssignRelevantRolesToSideAffectFields()
        {
            FieldsAdded.ForEach(AssignRoleToField);
        }

        public void NotifyObservers()
        {
            Modifier.NotifyObservers();
        }
        
        private void AssignRoleToField(FieldRelationship fieldRelationship)
        {
            var field = fieldRelationship.Field;
            var parentEntityType = fieldRelationship.ParentEntity.EntityType;
            var childEntityType = fieldRelationship.ChildEntity.EntityType;

            var dataVaultEntityTypes = DataModelItemDataEntityTable.GetDataVaultEntityTypes();
            var isParentDataVaultEntity = dataVaultEntityTypes.Contains(parentEntityType);
            var isChildDataVaultEntity = dataVaultEntityTypes.Contains(childEntityType);

            // Roles are only assigned when both parent and child are Data Vault entity types.
            if (!isParentDataVaultEntity || !isChildDataVaultEntity)
            {
                return;
            }
            
            // A field that is not a DbLayoutField becomes null here and is skipped by the check
            // below, before the local function dereferences it.
            var dbField = field as DbLayoutField;

            void AssignRelevantRoles()
            {
                IEnumerable<ScdFieldType> fieldTypes = new List<ScdFieldType>();
                var defaultScdType = ScdFieldType.NotUsed;

                // Hub to link gives LinkHashKey, and hub or link to satellite gives
                // SatelliteHashKey; any other pair leaves the list empty, so no role is set.
                switch (parentEntityType)
                {
                    case DataModelEntityType.DvHub when childEntityType is DataModelEntityType.DvLink:
                        fieldTypes = ScdFieldTypeHelper.GetLinkFieldTypes(dbField.DataType);
                        defaultScdType = ScdFieldType.LinkHashKey;
                        break;
                    case DataModelEntityType.DvHub when childEntityType is DataModelEntityType.DvSatellite:
                    case DataModelEntityType.DvLink when childEntityType is DataModelEntityType.DvSatellite:
                        fieldTypes = ScdFieldTypeHelper.GetSatelliteFieldTypes(dbField.DataType);
                        defaultScdType = ScdFieldType.SatelliteHashKey;
                        break;
                }

                // The role is set only if the helper allows it for this field's data type;
                // otherwise the field keeps its current SCD type.
                if(fieldTypes.Contains(defaultScdType))
                {
                    dbField.ScdFieldType = defaultScdType;
                }
            }

            if (dbField is null)
            {
                return;
            }

            AssignRelevantRoles();
        }  

        
    }
    
    /// <summary>
    /// Pairs a field added by a relationship with the parent and child entity tables it came from,
    /// for later role assignment.
    /// </summary>
    internal class FieldRelationship
    {
        public BaseField Field { get; }
        public DataModelItemDataEntityTable ParentEntity { get; }
        public DataModelItemDataEntityTable ChildEntity { get; }
        
        public FieldRelationship(BaseField field, DataModelItemDataEntityTable parentEntity, DataModelItemDataEntityTable childEntity)
        {
            Field = field;
            ParentEntity = parentEntity;
            ChildEntity = childEntity;
        }
    }
}
