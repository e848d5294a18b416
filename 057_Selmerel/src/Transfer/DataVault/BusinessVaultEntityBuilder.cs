/*
 * Shared base for builders that create or refresh business vault entities in a data model
 * document. The target entity is looked up by name, with the subclass's GetEntity as the fallback.
 * Each field accepted by AddField is recorded in a raw-to-business field map, which
 * GetCorrespondingEntityField consults before matching by column name.
 * CreatePrimaryRelationshipItem uses that lookup to tie a child key to a parent primary key.
 * Refresh clears fields and relationships and restarts the build task, while Rollback undoes the
 * builder's merged transactions in one step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer.DataVault
{
    public abstract class BusinessVaultEntityBuilder : DataVaultEntityBuilder
    {
        /// <summary>
        /// True only while Refresh is running.
        /// </summary>
        protected bool IsRefreshing;

        protected abstract string Keyword { get; }

        /// <summary>
        /// A Keyword of "Bridge" gives "_Bridge".
        /// </summary>
        protected string Suffix => $"_{Keyword}";

        protected abstract DataModelItemDataEntityTable GetEntity();

        /// <summary>
        /// First tries item data registered under EntityName, then GetEntity; if both are null it
        /// throws, so this property never yields null.
        /// </summary>
        protected virtual DataModelItemDataEntityTable Entity
            => GetItemData(EntityName) ??
               GetEntity() ??
               throw new InvalidOperationException(string.Format(Localizable.Strings.P0IsNotSet, nameof(EntityName)));

        /// <summary>
        /// Relationships in which this entity is the child action.
        /// </summary>
        public override IEnumerable<FlowDocumentItemRelationship> Relationships
            => Document.Relationships.GetAllForChildAction(EntityName);

        protected virtual string EntityName => string.Empty;

        /// <summary>
        /// Maps each raw vault field to the business vault field created from it; filled by
        /// AddToMap and preferred over column-name matching.
        /// </summary>
        protected readonly Dictionary<DbLayoutField, DbLayoutField> RawVaultToBusinessVaultFields = new();

        protected BusinessVaultEntityBuilder(DataModelDocument document, string description) : base(document,
            new FlowDocumentTransaction(description))
        {
        }

        protected virtual bool EntityExists() => GetEntity() != null;

        protected FlowDocumentItemRelationship CreatePrimaryRelationshipItem(
            DataModelItemDataEntityTable childEntity,
            DataModelItemDataEntityTable parentEntity)
        {
            if (childEntity == null)
            {
                throw new ArgumentNullException(nameof(childEntity));
            }

            if (parentEntity == null)
            {
                throw new ArgumentNullException(nameof(parentEntity));
            }

            // The parent's single primary key is the relationship's parent side.
            var parentPk = GetPrimaryKey(parentEntity);

            // Hub table can only have 1 key column. Link tables are required to have
            // a primary key. If the link table has more than 1 keys, then it is an unsorted link.
            // We need to use the corresponding foreign key in that case.
            DbLayoutField GetPossibleChildPrimaryKey()
            {
                var childKeys = GetPrimaryKeys(childEntity).ToList();
                // A child with one key column uses it; a child with several takes the field
                // corresponding to the parent's key, through the map or by column name.
                var possiblePk = childKeys.Count == 1
                    ? childKeys.First()
                    : GetCorrespondingEntityField(childEntity, parentPk);
                
                return possiblePk;
            }
               
            var childPk = GetPossibleChildPrimaryKey();
            
            var fieldRelationship = GetRelationship(childEntity, parentEntity);
            
            fieldRelationship.Elements.Add(new FlowDocumentRelationshipElement
            {
                ParentElement = parentPk.Name,
                ParentElementId = parentPk.UniqueId,
                ChildElement = childPk.Name,
                ChildElementId = childPk.UniqueId,
            });
            // The child key records both the relationship and the parent key it points to.
            childPk.RelationshipId = fieldRelationship.UniqueId;
            childPk.PrimaryKeyFieldId = parentPk.UniqueId;
            
            return fieldRelationship;
        }

        public override DbLayoutField AddField(DbLayoutField field,
            IHasDbLayout itemData,
            FieldOptions options)
        {
            // Base may reject the field; null skips the index and map steps.
            var dataModelField = base.AddField(field, itemData, options);
            if (dataModelField == null)
            {
                return null;
            }

            // Need a Primary Key for TableAdapters
            // A Table Adapter cannot be created from an entity that does not have PK defined
            // PK is being set in fields iterating in sequence for "New Field from Source",
            // where each field does not get a chance to "raise" PK for the remaining fields
            if (dataModelField.IsPrimaryKey)
            {
                // Only the first primary-key field creates the primary key index; later key fields
                // find it already present.
                if(!Entity.Indexes.Any(ix => ix.IsPrimaryKeyConstraint))
                {
                    Entity.AddIndex(dataModelField, true);
                }
            }
            // A later add of the same raw field overwrites its earlier mapping.
            AddToMap(field, dataModelField);
            return dataModelField;
        }

        protected DbLayoutField GetCorrespondingEntityField(DataModelItemDataEntityTable haystack,
            DbLayoutField needle)
        {
            // Return the Business Vault field by name which first got the corresponding Raw Vault field as an input
            if (RawVaultToBusinessVaultFields.Count > 0
                && RawVaultToBusinessVaultFields.TryGetValue(needle,
                    out var businessVaultField))
            {
                // A mapped field must exist in haystack, or First throws.
                return haystack.DbFields.First(field => field.UniqueId == businessVaultField.UniqueId);
            }

            // Fallback: first field with the same column name, otherwise an error naming the field
            // and the entity.
            var ret = haystack.DbFields.FirstOrDefault(f => f.ColumnName == needle.ColumnName);

            if (ret == null)
            {
                throw new InvalidOperationException(string.Format(Localizable.Strings.FieldP0NotFoundInP1, needle.Name,
                                                                  haystack.Name));
            }

            return ret;
        }

        protected static IEnumerable<DbLayoutField> GetBusinessKeys(DataModelItemDataEntityTable entity)
            => entity.DbFields.Where(IsBusinessKey);

        protected static FlowDocumentItemRelationship MarkAsGhost(
            FlowDocumentItemRelationship relationship)
        {
            // Changes the relationship in place and returns it for chaining.
            relationship.RelationshipType = RelationshipType.GhostReferenced;

            return relationship;

        }

        protected static bool AreTableNamesConflicting(IEnumerable<DataModelItemDataEntityTable> entities)
        {
            var names = entities.Select(sat => sat.TableInfo.Name).ToList();

            // Duplicates shrink the distinct count: ["S","S","T"] gives 2 against 3, so true; the
            // comparison is case-sensitive.
            return names.Count != names.Distinct().Count();
        }

        public void Refresh()
        {
            IsRefreshing = true;

            // Binds the changes that follow to the modifier's current transaction.
            SetFirstTransaction(Modifier.Txn);

            if (Entity == null)
            {
                throw new InvalidOperationException(
                    string.Format(Localizable.Messages.EntityP0DoesNotExistInTheModel.Text,
                                  Entity?.EntityType.GetDescription()));
            }

            // Fields are cleared before relationships, then StartTask rebuilds the entity.
            ClearFields();
            ClearRelationships();
            StartTask();

            IsRefreshing = false;
        }

        public virtual void Rollback()
        {
            // Nothing to undo when this builder's entity never became an action.
            if (!Actions.Contains(EntityName))
            {
                return;
            }

            // Merging first lets a single Undo revert the merged work.
            MergeTransactionsInUndoStack(); 
            Document.UndoManager.Undo();
        }

        protected override void MergeTransactionsInUndoStack()
        {
            // Observers are notified before the base merge runs.
            Modifier.NotifyObservers();
            base.MergeTransactionsInUndoStack();
        }

        protected string GetUniqueFieldName(string name, string tableName = null)
        {
            if (tableName == null)
            {
                tableName = string.Empty;
            }

            // Underscores are ignored in the containment check: "Customer_Key" with table
            // "Customer" stays as is, while "Key" becomes "Customer_Key"; a null table name leaves
            // the name unchanged, since any string contains the empty string.
            string newName = name.Replace("_", string.Empty).Contains(tableName.Replace("_", string.Empty)) ?
                                 name : $"{tableName}_{name}";

            // Uniqueness is checked against the entity's current field names.
            return GetUniqueName(newName, Entity.DbFields.Select(field => field.Name).ToList());
        }

        protected static string GetUniqueName(string name, List<string> names)
        {
            var uniqueName = name;
            var i = 1;

            // Suffixes count up from 1 on the original name: with "Id" and "Id1" taken, "Id"
            // yields "Id2".
            while (names.Contains(uniqueName))
            {
                uniqueName = $"{name}{i}";
                ++i;
            }

            return uniqueName;
        }

        /// <summary>
        /// A null business field throws instead of entering the map.
        /// </summary>
        protected void AddToMap(DbLayoutField rawField, DbLayoutField businessField)
            => RawVaultToBusinessVaultFields[rawField] = businessField ?? 
                                                         throw new InvalidOperationException(string.Format(Localizable.Messages
                                                                               .BridgeKeyCouldNotBeAdded.Text,
                                                                          DataModelEntityType.Fact.GetDescription()));

        private void ClearFields(IEnumerable<DbLayoutField> fieldsToRemove = null)
        {
            ClearFields(Entity, fieldsToRemove);
        }

        protected static void SetDimensionTypeToTime(FlowDocumentItemAction flowDocumentItemAction)
        {
            var entity = GetItemData(flowDocumentItemAction);

            // The table info and the entity each carry a dimension type, so both are set.
            entity.TableInfo.DimensionType = DimensionType.Time;
            entity.DimensionType = DimensionType.Time;
        }
    }
}
