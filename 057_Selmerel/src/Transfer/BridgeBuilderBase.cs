/*
 * Rebuilds part of a data model document around a bridge table. The steps are: add a group entity
 * with an integer primary key, add a bridge entity that takes the selected action's non-key
 * fields, link entities through the parent's primary key, remove items, and turn entities into
 * dimensions. Each step makes its own DataModelModifier over a transaction from CreateTransaction
 * and notifies observers before the next step looks the entity up again by name. Entity names are
 * fixed in the constructor from Prefix and Postfix. MergeTransactionsInUndoStack then folds the
 * steps into one undo entry.
 */
using Selmerel.Core;
using Selmerel.DataModel;
using Selmerel.Localization;

namespace Selmerel.Transfer
{
    public class BridgeBuilderBase : DataModelOperation
    {
        protected readonly DataModelDocument Document;

        protected string BridgeEntityName;
        protected string GroupEntityName;
        protected string SelectedActionName;
        protected string SelectedEntityName;
        protected string UnSelectedEntityName;
        /// <summary>
        /// Guid.Empty means no transaction has been recorded. The base CreateTransaction never sets
        /// it, so only an override that records the first transaction id makes merging happen.
        /// </summary>
        protected Guid FirstTransaction = Guid.Empty;

        public BridgeBuilderBase(DataModelDocument document, string selectedEntityName, string unSelectedEntity,
            string selectedActionName)
        {
            Document = document;
            SelectedEntityName = selectedEntityName;
            SelectedActionName = selectedActionName;
            UnSelectedEntityName = unSelectedEntity;

            // Prefix and Postfix are read here, while the constructor runs, so overrides must
            // return values that don't depend on derived-class fields. Example: selected
            // "Customer" with prefix "Bridge_" and postfix "_Group" gives group "Customer_Group"
            // and bridge "Bridge_Customer_Group".
            GroupEntityName = selectedEntityName + Postfix;
            BridgeEntityName = Prefix + selectedEntityName + Postfix;
        }

        protected virtual string Prefix => "";

        protected virtual string Postfix => "";

        protected virtual string GroupEntityKeyPostfix => "";

        protected DatabaseInfo DbInfo => Document.DbInfo;

        protected void MergeTransactionsInUndoStack()
        {
            // When nothing was recorded there is nothing to merge, and the undo stack is left as
            // it is.
            if (FirstTransaction == Guid.Empty)
            {
                return;
            }

            // merge newly added transactions into one
            Document.UndoManager.MergeTopTransactions(FirstTransaction);
        }

        protected virtual FlowDocumentTransaction CreateTransaction()
        {
            return new FlowDocumentTransaction();
        }

        protected DataModelItemDataEntityTable GetItemData(string name)
        {
            var actionItem = Document.Actions[name];
            // This is a direct cast, so an action whose item data is not an entity table throws
            // InvalidCastException.
            var itemData = (DataModelItemDataEntityTable)actionItem.ItemData;
            return itemData;
        }

        protected void AddField(DbLayoutField field, string actionName)
        {
            var itemData = GetItemData(actionName);
            // A field with the same name already in the layout is left alone, so repeated calls
            // add nothing.
            if (itemData.DbLayout.Fields.Contains(field.Name))
            {
                return;
            }

            DbInfo.GetProvider().ChangeProvider(field, null);

            var modifier = new DataModelModifier(Document, CreateTransaction());
            // The field goes only to the one named action.
            modifier.AddElementToMultipleActions([actionName], field);
            modifier.NotifyObservers();
        }

        protected void Remove(IEnumerable<FlowDocumentItemBase> items)
        {
            RaiseProgressEvent(Localizable.Strings.RemovingEntity, completed: false);

            var modifier = new DataModelModifier(Document, CreateTransaction());
            modifier.Remove(items, true);
            modifier.NotifyObservers();
        }

        protected void AddGroupEntity()
        {
            void AddPrimaryKey()
            {
                // The key name is the selected entity name plus GroupEntityKeyPostfix, for example
                // "Customer" + "_Grp_Code" gives "Customer_Grp_Code".
                var pkName = SelectedEntityName + GroupEntityKeyPostfix;
                var field = new DbLayoutField
                {
                    Name = pkName,
                    ColumnName = pkName,
                    DataType = DataType.Integer,
                    CoreDbType = CoreDbType.Int32,
                    IsPrimaryKey = true
                };
                AddField(field, GroupEntityName);
            }

            RaiseProgressEvent(Localizable.Strings.AddingGroupEntityP0, GroupEntityName);

            // The entity must be added and observers notified first, because AddPrimaryKey finds
            // the group entity by name through GetItemData.
            var modifier = new DataModelModifier(Document, CreateTransaction());
            modifier.AddEntity(GroupEntityName, DataModelEntityType.Table, "");
            modifier.NotifyObservers();

            RaiseProgressEvent(Localizable.Strings.AddingPrimaryFieldToEntityP0, GroupEntityName);
            AddPrimaryKey();
        }

        protected void AddBridgeEntity()
        {
            void AddFieldFromBridgeTable()
            {
                var itemData = GetItemData(SelectedActionName);
                // Primary and foreign keys stay behind, and only the remaining fields are copied
                // into the bridge entity.
                var bridgeFields = itemData.DbFields.Where(fld => !fld.IsPrimaryKey && !fld.IsForeignKey);

                foreach (var fld in bridgeFields)
                {
                    AddField(fld, BridgeEntityName);
                }
            }

            RaiseProgressEvent(Localizable.Strings.AddingBridgeEntityP0, BridgeEntityName);

            var modifier = new DataModelModifier(Document, CreateTransaction());
            modifier.AddEntity(BridgeEntityName, DataModelEntityType.Table, "");
            modifier.NotifyObservers();

            AddFieldFromBridgeTable();
        }

        protected void ProcessEntity(IEnumerable<string> EntityNames)
        {
            // Each name is processed fully, through all three steps, before the next name starts.
            EntityNames.ForEach(ProcessEntity);
        }

        private void ProcessEntity(string actionName)
        {
            void DesignateEntityTypes()
            {
                RaiseProgressEvent(Localizable.Strings.MarkingEntityTypeAsDimensionToP0, actionName);

                var itemData = GetItemData(actionName);
                // An entity that is already a dimension is left unchanged, so processing it again
                // is harmless.
                if (itemData.EntityType == DataModelEntityType.Dimension)
                {
                    return;
                }

                var modifier = new DataModelModifier(Document, CreateTransaction());
                Document.ChangeEntityType(modifier, actionName, DataModelEntityType.Dimension);
            }

            void AddDimensionSurrogateKey()
            {
                RaiseProgressEvent(Localizable.Strings.AddingSurrogateKeyFieldToP0, actionName);

                var itemData = GetItemData(actionName);
                // The surrogate key is added only once, however often the entity is processed.
                if (itemData.DbLayout.HasSurrogateKey)
                {
                    return;
                }

                var modifier = new DataModelModifierDimensional(Document, CreateTransaction());
                modifier.AddSurrogateKey(actionName, "Key");
                modifier.NotifyObservers();
            }

            void AddCurrentRecordDesignator()
            {
                RaiseProgressEvent(Localizable.Strings.AddingCurrentRecordDesignationFieldToP0, actionName);

                var modifier = new DataModelModifierDimensional(Document, CreateTransaction());
                // The field is built against the action and then passed to AddField, which skips
                // it if a field of that name already exists.
                var airField = modifier.CreateCurrentRecordDesignatorField(Document.Actions[actionName]);
                modifier.NotifyObservers();

                AddField(airField, actionName);
            }

            // The order matters: the entity is made a dimension before the dimensional keys and
            // the designator field are added to it.
            DesignateEntityTypes();
            AddDimensionSurrogateKey();
            AddCurrentRecordDesignator();
        }

        protected void AddRelationships(List<FlowDocumentItemRelationship> relationships)
        {
            var modifier = new DataModelModifier(Document, CreateTransaction());
            modifier.AddRelationships(relationships);
            modifier.NotifyObservers();
        }

        protected FlowDocumentItemRelationship CreateRelationship(
            FlowDocumentItemAction parentAction,
            FlowDocumentItemAction childAction,
            RelationshipType relationshipType)
        {
            // Cardinality is always one-to-many, and only RelationshipType varies with the
            // argument.
            var relationship = new DbRelationship
            {
                Cardinality = RelationshipCardinality.OneToMany,
                ParentObjectName = parentAction.Name,
                ChildObjectName = childAction.Name,
                RelationshipType = relationshipType
            };

            var parentTable = (DataModelItemDataEntityTable)parentAction.ItemData;
            // The parent's first primary key field is used on both sides, so the child is expected
            // to hold a field with the same name and column.
            var dmField = parentTable.DbFields.FirstOrDefault(item => item.IsPrimaryKey);
            var relationshipField = new DbRelationshipField
            {
                ChildColumnName = dmField.ColumnName,
                ChildElementName = dmField.Name,
                ParentColumnName = dmField.ColumnName,
                ParentElementName = dmField.Name
            };
            relationship.Fields.Add(relationshipField);

            var relation = new FlowDocumentItemRelationship(relationship);
            return relation;
        }
    }
}
