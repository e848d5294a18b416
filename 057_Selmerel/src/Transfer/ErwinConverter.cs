/*
 * Imports an ERwin model that has already been deserialized into a data-model document. Each
 * entity becomes a table action with fields, a primary key and indexes, and each relationship
 * becomes a document relationship. Each subject area becomes a diagram view that lists its tables.
 * Convert must process entities first, because relationships and subject areas find their tables
 * by looking up actions that this step created or updated. Every change goes through the shared
 * transaction, and cancellation is checked before each entity, relationship and subject area.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.DataModel.Erwin;
using static Selmerel.Localization.Localizable;
using Entity = Selmerel.DataModel.Erwin.Entity;
using Attribute = Selmerel.DataModel.Erwin.Attribute;
using Index = Selmerel.Core.Index;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Builds table actions, relationships and views from the ERwin model, using the synchronizer
    /// base to merge them into a document that may already hold them.
    /// </summary>
    public class ErwinConverter : DataModelSynchronizerBase
    {
        private const string PK = "PK";

        private readonly erwin ErwinModel;

        private readonly ErwinImporter Importer;

        public readonly FlowDocumentTransaction Transaction = new("Importing ERWin Model");

        public ErwinConverter(DataModelDocumentBase document, erwin erwinModel, FlowDocumentTransaction txn, ErwinImporter importer) : base(document, txn)
        {
            ErwinModel = erwinModel;
            Importer = importer;
        }

        /// <summary>
        /// Shortcut to the model root, which holds the entity, relationship, schema and subject
        /// area groups.
        /// </summary>
        private Model Model => ErwinModel.Model;

        /// <summary>
        /// Re-read from DbInfo on each access, and used to map ERwin physical type names onto the
        /// target database's types.
        /// </summary>
        private IDbProvider Provider => DbInfo.GetProvider();

        /// <summary>
        /// Sends the message to the importer with Info severity; callers here format it first
        /// through AddProgressMessage.
        /// </summary>
        public override void RaiseProgressEvent(string message, params object[] args)
        {
            Importer.RaiseProgressEvent(message, false, TraceSeverity.Info);
        }

        /// <summary>
        /// Cancels both this synchronizer and the importer that started it.
        /// </summary>
        public override void Cancel()
        {
            base.Cancel();

            Importer.Cancel();
        }

        /// <summary>
        /// Runs the whole import in three passes: entities, then relationships, then subject areas.
        /// </summary>
        public void Convert()
        {
            // Keyed by the relationship's text form, ignoring case. A second ERwin relationship
            // with the same text replaces the first, so each distinct relationship is synchronized
            // once.
            var erwinRelationships = new Dictionary<string, FlowDocumentItemRelationship>(StringComparer.CurrentCultureIgnoreCase);

            // Indexes the relationships already in the document by the same text form, keeping the
            // first of any duplicates, so synchronizing can match imported relationships against
            // existing ones.
            RelationshipsByDetails = Relationships
                .DistinctBy(item => item.ToString(), StringComparer.OrdinalIgnoreCase)
                .ToDictionary(item => item.ToString(), item => item, StringComparer.OrdinalIgnoreCase);

            Model.Entity_Groups
                .Where(_ => !CancelRequested)
                .ForEach(ProcessEntity);

            Model.Relationship_Groups
                .Where(_ => !CancelRequested)
                .Select(CreateRelationship)
                .Where(item => item != null)
                .ForEach(relationship =>
                {
                    erwinRelationships[relationship.ToString()] = relationship;
                });

            // Synchronizing only after all relationships are built lets the base class compare the
            // full imported set with what the document holds.
            SynchronizeRelationships(erwinRelationships.Values.ToArray());

            Model.Subject_Area_Groups
                .Where(_ => !CancelRequested)
                .ForEach(AddSubjectArea);
        }

        /// <summary>
        /// Finds or creates the view named after the subject area, then adds a view entry for each
        /// attached object that resolves to an entity with a matching table action.
        /// </summary>
        private void AddSubjectArea(Subject_Area subjectArea)
        {
            // A subject area with no name gets no view.
            if (subjectArea.Subject_AreaProps?.Name?.Text?.Length is null or 0)
            {
                return;
            }

            FlowDiagramView subjectAreaView;

            // An existing view of the same name is reused, so importing again adds to it rather
            // than duplicating it.
            if (Document.Views.Contains(subjectArea.Subject_AreaProps.Name.Text))
            {
                subjectAreaView = Document.Views[subjectArea.Subject_AreaProps.Name.Text];
            }
            else
            {
                subjectAreaView = new FlowDiagramView
                {
                    Name = subjectArea.Subject_AreaProps.Name.Text,
                };

                Document.Views.AddView(Txn, subjectAreaView);
            }

            foreach (var item in subjectArea.Subject_AreaProps.User_Attached_Objects_Ref_Array)
            {
                // Attached objects that are not entities, such as relationships or notes, are
                // skipped.
                if (!Model.Entity_Groups.TryGet(item.Text, out var entityRef))
                {
                    continue;
                }

                // Table actions are named by the cleaned-up entity name, the same name
                // ProcessEntity gave them.
                if (!Document.Actions.TryGet(MakeValidName(entityRef.name), out var actionRef))
                {
                    continue;
                }

                var actionView = new ActionViewInfo(actionRef);
                Document.Views.AddToView(Txn, actionView, subjectAreaView.Name);
            }
        }

        /// <summary>
        /// Turns an ERwin relationship into a document relationship between two table actions and
        /// maps each foreign-key attribute of the child onto its parent field.
        /// </summary>
        private FlowDocumentItemRelationship CreateRelationship(Relationship erwinRelship)
        {
            var parentEntityId = erwinRelship.RelationshipProps?.Parent_Entity_Ref?.Text;
            var childEntityId = erwinRelship.RelationshipProps?.Child_Entity_Ref?.Text;

            // An empty reference, or one that names no entity in the model, yields null and the
            // relationship is dropped.
            if (parentEntityId is "" || childEntityId is "" || !Model.Entity_Groups.TryGet(parentEntityId, out var parent) || !Model.Entity_Groups.TryGet(childEntityId, out var child))
            {
                return null;
            }

            AddProgressMessage(Strings.ProcessingRelationshipBetweenP0AndP1, parent.name, child.name);

            var relationship = new FlowDocumentItemRelationship
            {
                ParentActionName = MakeValidName(parent.name),
                ChildActionName = MakeValidName(child.name),
                ParentToChildVerbPhrase = erwinRelship.RelationshipProps?.Parent_To_Child_Verb_Phrase,
                ChildToParentVerbPhrase = erwinRelship.RelationshipProps?.Child_To_Parent_Verb_Phrase
            };

            // Both table actions must already exist in the document, which holds because entities
            // are processed before relationships.
            if (!Document.Actions.TryGet(relationship.ParentActionName, out var parentAction) ||
                !Document.Actions.TryGet(relationship.ChildActionName, out var childAction))
            {
                return null;
            }

            relationship.ParentAlias = relationship.ParentActionName;
            relationship.ChildAlias = relationship.ChildActionName;

            var parentItemData = (DataModelItemDataEntityTable)parentAction.ItemData;
            var childItemData = (DataModelItemDataEntityTable)childAction.ItemData;

            // Only child attributes that carry a parent relationship reference can be foreign-key
            // columns.
            foreach (var attribute in child.Attribute_Groups.Where(item => !string.IsNullOrWhiteSpace(item.AttributeProps?.Parent_Relationship_Ref?.Text)))
            {
                // Each attribute must belong to this relationship by id, and both its parent
                // attribute and the matching fields must resolve. Otherwise the pair is skipped
                // and no element is added.
                if (attribute.AttributeProps.Parent_Relationship_Ref.Text != erwinRelship.id ||
                    !parent.Attribute_Groups.TryGet(attribute.AttributeProps.Parent_Attribute_Ref.Text, out var parentAttr) ||
                    !parentItemData.DbLayout.Fields.TryGet(MakeValidName(parentAttr.name), out var foundParent) ||
                    !childItemData.DbLayout.Fields.TryGet(MakeValidName(attribute.name), out var foundChild))
                {
                    continue;
                }

                var relationshipElement = new FlowDocumentRelationshipElement
                {
                    ParentElement = foundParent.Name,
                    ChildElement = foundChild.Name,
                };

                relationship.Elements.Add(relationshipElement);
            }

            // One-to-one only when at least one column pair exists and every child column is part
            // of the child's primary key. For example, a child keyed solely by the parent's id
            // column gets OneToOne, while a child with its own id gets OneToMany. A relationship
            // with no mapped columns is also OneToMany.
            relationship.RelationshipType = relationship.Elements.Count > 0 && relationship.Elements.All(item => childItemData.DbLayout.Fields[item.ChildElement, true].IsPrimaryKey)
                ? RelationshipType.OneToOne
                : RelationshipType.OneToMany;

            return relationship;
        }

        /// <summary>
        /// Turns a null name into an empty string, so lookups never receive null.
        /// </summary>
        private string MakeValidName(string name)
        {
            return name != null ? name.MakeValidName() : string.Empty;
        }

        private void AddProgressMessage(string message, params object[] args)
        {
            RaiseProgressEvent(string.Format(message, args));
        }

        /// <summary>
        /// Builds a fresh action from the entity, then merges it into an existing action of the
        /// same name or adds it as new.
        /// </summary>
        private void ProcessEntity(Entity entity)
        {
            var action = CreateActionForEntity(entity);
            if (Document.Actions.TryGet(action.Name, out var existingAction))
            {
                SynchronizeAction(existingAction, action);
            }
            else
            {
                AddAction(action);
            }
        }

        /// <summary>
        /// Creates a table action carrying the entity's table name, schema, comment, definition,
        /// fields, primary-key flags and indexes.
        /// </summary>
        private FlowDocumentItemAction CreateActionForEntity(Entity entity)
        {
            AddProgressMessage(Strings.ProcessingEntityP0, entity.name);

            var newAction = new FlowDocumentItemAction("DmTable", entity.name.MakeValidName());
            var itemData = (DataModelItemDataEntityTable)newAction.ItemData;

            // The table name is the physical name, or the entity name when the physical name is
            // missing or holds a '%'.
            itemData.TableInfo = new TableInfo(GetPhysicalName(entity.EntityProps?.Physical_Name?.Text, entity.EntityProps?.Name?.Text))
            {
                Schema = GetSchemaName(entity.EntityProps?.Schema_Ref),
            };

            itemData.Comment = entity.EntityProps.Comment?.Text;
            itemData.Definition = entity.EntityProps.Definition?.Text;

            entity.Attribute_Groups.ForEach(attribute =>
            {
                // Only an explicit TRUE (any case) hides an attribute; FALSE or no value keeps it.
                if (attribute.AttributeProps?.Hide_In_Logical?.Text?.ToUpper() == "TRUE")
                {
                    return; // if false, add. if null, still add
                }

                // A Null_Option_Type of "1" makes the field not nullable; any other value or none
                // allows nulls.
                var field = new DbLayoutField
                {
                    Name = attribute.name.MakeValidName(),
                    ColumnName = GetPhysicalName(attribute.AttributeProps?.Physical_Name?.Text, attribute.name),
                    Description = attribute.AttributeProps.Definition?.Text,
                    AllowsNull = attribute.AttributeProps.Null_Option_Type?.Text != "1"
                };

                // The logical type must be set first, because the fallback below derives the
                // database type from the field's core type and length.
                SetFieldDataType(field, attribute);

                var physicalDataType = ErwinTypeConverter.GetPhysicalType(attribute.AttributeProps?.Physical_Data_Type?.Text);
                // A physical type name the provider recognises, such as varchar from varchar(20),
                // is kept as is. Otherwise the provider picks a type from the field's logical
                // settings.
                field.DbDataTypeName = Provider.DbTypeProcessor.Contains(physicalDataType)
                    ? physicalDataType
                    : Provider.DbTypeProcessor.GetDbDataType(field, DbInfo, false).Name;

                itemData.DbLayout.Fields.Add(field);
            });

            // Resolves the schema reference to a schema name through the model; a missing or
            // unknown reference gives no schema.
            string GetSchemaName(RefItem schemaRef)
            {
                if (schemaRef is null || schemaRef.Text is null)
                {
                    return null;
                }

                if (!Model.Schema_Groups.TryGet(schemaRef.Text, out var schema))
                {
                    return null;
                }

                return schema.name;
            }

            //processing primary key
            var primaryKey = entity.Key_Group_Groups?.FirstOrDefault(item => item.Key_GroupProps?.Key_Group_Type == PK);

            // Marks as primary key every field that a member of the first PK key group names;
            // members whose attribute cannot be found are ignored.
            primaryKey?.Key_Group_Member_Groups?.Where(item => item != null).ForEach(item =>
            {
                if (!entity.Attribute_Groups.TryGet(item.Key_Group_MemberProps.Attribute_Ref, out var attribute))
                {
                    return;
                }

                var attrName = MakeValidName(attribute.name);

                if (itemData.Layout.Fields.Contains(attrName))
                {
                    var field = itemData.DbLayout.Fields[attrName, true];
                    field.IsPrimaryKey = true;
                }
            });

            // Key groups whose type begins with IF, in any case, are skipped. Every other key
            // group goes to ProcessKeyGroup, which can turn it into an index.
            entity.Key_Group_Groups?
                .Where(item => item.Key_GroupProps.Key_Group_Type.Left(2).ToUpper() != "IF")
                .ForEach(keyGroup =>
                {
                    ProcessKeyGroup(keyGroup);
                });

            return newAction;

            // Adds an index only for key groups that have members, are generated as constraints
            // and carry a constraint name.
            void ProcessKeyGroup(Key_Group keyGroup)
            {
                if (keyGroup.Key_Group_Member_Groups == null)
                {
                    return;
                }

                var keyGroupProperties = keyGroup.Key_GroupProps;

                if (!keyGroupProperties.Generate_As_Constraint || !(keyGroupProperties.Constraint_Name?.Text?.Length > 0))
                {
                    return;
                }

                // The index name falls back to the constraint name, using the same rule as table
                // names, and it takes its table and schema from the table info built above.
                var index = new Index
                {
                    Name = GetPhysicalName(keyGroupProperties.Physical_Name?.Text, keyGroupProperties.Constraint_Name.Text),
                    TableName = itemData.TableInfo.Name,
                    TableSchema = itemData.TableInfo.Schema,
                    Schema = itemData.TableInfo.Schema,
                    IsClustered = keyGroupProperties.Is_Clustered,
                    IsPrimaryKeyConstraint = keyGroupProperties.Key_Group_Type.Left(2) == PK,
                    IsUnique = keyGroupProperties.Is_Clustered,
                    DoNotGenerate = keyGroupProperties.Do_Not_Generate,
                };

                // Null members are skipped. Each remaining member adds one column, in member
                // order.
                foreach (var member in keyGroup.Key_Group_Member_Groups.Where(item => item != null))
                {
                    // This indexer throws when a member names an attribute the entity does not
                    // have.
                    var attr = entity.Attribute_Groups[member.Key_Group_MemberProps.Attribute_Ref];

                    var column = new IndexColumn
                    {
                        Name = GetPhysicalName(attr.AttributeProps.Physical_Name.Text, attr.AttributeProps?.Name?.Text),
                        IsDescending = !string.IsNullOrEmpty(member.Key_Group_MemberProps.Key_Group_Sort_Order) &&
                                       member.Key_Group_MemberProps.Key_Group_Sort_Order != "ASC",
                        ElementName = MakeValidName(attr.name)
                    };

                    index.Columns.Add(column);
                }

                itemData.Indexes.Add(index);
            }
        }

        /// <summary>
        /// Sets the field's core type, length and scale from the attribute's logical type text.
        /// </summary>
        private void SetFieldDataType(DbLayoutField field, Attribute attribute)
        {
            ErwinTypeConverter.SetDataType(field, attribute.AttributeProps?.Logical_Data_Type?.Text);
        }

        /// <summary>
        /// For example, a physical name of "%EntityName" for entity Customer gives "Customer", and
        /// a null physical name gives the entity name as well.
        /// </summary>
        private string GetPhysicalName(string physicalName, string entityName)
        {
            return physicalName is not null && !physicalName.Contains("%") ? physicalName : entityName;
        }
    }
}
