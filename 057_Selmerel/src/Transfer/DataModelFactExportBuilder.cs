/*
 * Builds a sub-dataflow that reads the tree's root entity and joins in the fact and dimension
 * entities it references. Each entity gets one DatabaseSource action whose fields are prefixed
 * with the entity name; names of surrogate-key fields are recorded in SurrogateKeys while those
 * layouts are built. Join actions are chained onto the running result, and maps link every copied
 * field by "action_field" names. Last, an Expression passthru copies the final action's fields
 * except the recorded surrogate keys. That step reads SurrogateKeys, so it must run after every
 * source has been built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer
{
    public partial class DataModelFactExportBuilder : DimensionalModelFlowBuilderBase
    {
        /// <summary>
        /// When OmitScdControlFields is set, dimension layouts keep only fields of these SCD types;
        /// fact layouts keep every field.
        /// </summary>
        private static readonly ScdFieldType[] DimensionEligibleFieldTypes =
        {
            ScdFieldType.BusinessKey,
            ScdFieldType.Scd1,
            ScdFieldType.Scd3Current,
            ScdFieldType.Attribute,
            ScdFieldType.SurrogateKey
        };
        
        /// <summary>
        /// Keys are prefixed surrogate-key field names; each value repeats its key. Add throws on a
        /// repeated name, but GetTableSource reuses an existing source, so each entity's layout is
        /// built once per document.
        /// </summary>
        private readonly Dictionary<string,string> SurrogateKeys = new Dictionary<string, string>();

        public DataModelFactExportBuilder(DataModelSyncGeneratorContext context, DataModelInfo dataModel, BiExportFlowOptions options) 
            : base(context, dataModel, options.ActionName)
        {
            Options = options;
        }

        private BiExportFlowOptions Options { get; }

        protected override DataflowDocument BuildFlow()
        {
            // A fresh document is needed before Build, because GetTableSource looks up existing
            // sources in Document.Actions.
            Document = new SubDataflowDocument();
            var action = Build(Tree);

            // When nothing was joined, the passthru copies the root source itself.
            AddPassthruOmittingSurrogateKeys(action);

            return Document;
        }

        private void AddPassthruOmittingSurrogateKeys(FlowDocumentItemAction join)
        {
            var passthru = new FlowDocumentItemAction("Expression", join.Name + "_Passthru");
            AddFieldsAndCreateMaps(passthru.ItemData as DataflowItemDataWithLayout, join, field => !SurrogateKeys.ContainsKey(field.Name));
            Document.Actions.Add(passthru);
        }

        /// <summary>
        /// Starts from the source of the tree's root entity and joins every eligible entity it
        /// references, parents before grandparents; returns the last join, or the root source.
        /// </summary>
        private FlowDocumentItemAction Build(IMetaObject tree)
        {
            var root = DataModel.BuildDataModelTree(tree.Name);
            return JoinReferenced(GetTableSource(root.Action.Name), root);
        }

        /// <summary>
        /// Works depth first: each eligible reference is joined, then its own references, before
        /// the next sibling. For example, with root Sales referencing Customer (which references
        /// Region) and Product, the joins are Sales_Customer, then Sales_Customer_Region, then
        /// Sales_Customer_Region_Product.
        /// </summary>
        private FlowDocumentItemAction JoinReferenced(FlowDocumentItemAction left, DataModelTreeNode node)
        {
            foreach (var parent in node.Referenced.Where(IsTableEligible))
            {
                left = JoinReferenced(BuildJoin(left, parent), parent);
            }

            return left;
        }

        private bool IsTableEligible(DataModelTreeNode node)
        {
            // A node that fails this test is skipped together with everything it references, since
            // recursion happens only for nodes that pass.
            return node.Action.ItemData is DataModelItemDataEntityTable entity 
                   && entity.EntityType is DataModelEntityType.Dimension or DataModelEntityType.Fact;
        }

        private FlowDocumentItemAction BuildJoin(FlowDocumentItemAction left, DataModelTreeNode node)
        {
            var right = GetTableSource(node.Action.Name);
            return BuildJoinAction(left, right, node);
        }

        private FlowDocumentItemAction BuildJoinAction(FlowDocumentItemAction leftAction, FlowDocumentItemAction rightAction, DataModelTreeNode node)
        {
            // The join is named after both inputs, so chained join names grow with each step.
            var joinAction = new FlowDocumentItemAction("Join", leftAction.Name + "_" + rightAction.Name);
            var join = (DataflowItemDataRelationalJoin)joinAction.ItemData;
            AddFieldsAndCreateMaps(join, leftAction);
            AddFieldsAndCreateMaps(join, rightAction);
            AddJoinKeys(join, node);
            Document.Actions.Add(joinAction);
            return joinAction;
        }

        /// <summary>
        /// Key names follow the entity-prefixed field names. For example, child Sales with element
        /// CustomerId gives left key "Sales_CustomerId", and parent Customer with element Id gives
        /// right key "Customer_Id".
        /// </summary>
        private void AddJoinKeys(DataflowItemDataRelationalJoin join, DataModelTreeNode node)
        {
            foreach (var element in node.Relationship.Elements)
            {
                var left = node.Relationship.ChildActionName + "_" + element.ChildElement;
                var right = node.Relationship.ParentActionName + "_" + element.ParentElement;
                join.JoinKeys.Add(new JoinMergeKey{LeftKey = left, RightKey = right});
            }            
        }

        /// <summary>
        /// Copies each field that passes the optional filter into the target layout and adds a map
        /// from "action_field" to the target's name plus "_field". A null filter copies every
        /// field.
        /// </summary>
        private void AddFieldsAndCreateMaps(DataflowItemDataWithLayout join, FlowDocumentItemAction action, Func<BaseField,bool> filter = null)
        {
            var data = (DataflowItemDataWithLayout)action.ItemData;

            foreach (BaseField item in data.Layout.Fields)
            {
                if (filter is null || filter(item))
                {
                    var field = new RecordField(item);
                    join.Layout.Fields.Add(field);

                    var map = new FlowDocumentItemMap
                    {
                        Start = action.Name + "_" + item.Name,
                        End = join.Name + "_" + item.Name
                    };
                    
                    Document.Maps.Add(map);
                }
            }
        }

        /// <summary>
        /// Returns the existing action of that name if the document has one, so an entity reached
        /// twice gets one source.
        /// </summary>
        private FlowDocumentItemAction GetTableSource(string actionName)
        {
            return !Document.Actions.Contains(actionName)
                ? BuildTableSource1(actionName)
                : Document.Actions[actionName];
        }

        private FlowDocumentItemAction BuildTableSource1(string actionName)
        {
            // The direct cast throws for an action whose ItemData is not an entity table.
            var entity = (DataModelItemDataEntityTable)DataModel.Actions[actionName].ItemData;
            var action = new FlowDocumentItemAction("DatabaseSource", actionName);
            var source = (DataflowItemDataSourceDatabase)action.ItemData;
            source.Layout = BuildTableLayout(entity);
            source.DbLayout.ReaderOptions.TableName = entity.TableInfo.Name;
            // The reader's DatabaseInfo is built from the source item data's own DbInfo.
            source.DbLayout.ReaderOptions.DbInfo = new DatabaseInfo(source.DbInfo);

            Document.Actions.Add(action);

            return action;
        }

        private BaseLayout BuildTableLayout(DataModelItemDataEntityTable entity)
        {
            // Entity types other than Fact and Dimension throw.
            return entity.EntityType switch
            {
                DataModelEntityType.Fact => BuildLayout(entity, field => true),
                DataModelEntityType.Dimension => BuildLayout(entity, IsFieldEligibleForDimension),
                _ => throw new ArgumentOutOfRangeException(nameof(entity.EntityType))
            };
        }
        
        private BaseLayout BuildLayout(DataModelItemDataEntityTable entity, Func<DbLayoutField,bool> filter)
        {
            var layout = (DbLayout)entity.Layout.CloneWithXmlSerialization(false);
            var fields = layout.Fields.Cast<DbLayoutField>().Where(filter).ToList();

            foreach (var field in fields)
            {
                // Prefixes the entity name, for example Customer plus Id gives "Customer_Id", so
                // fields from different entities keep distinct names through the joins.
                field.Name = entity.Name + "_" + field.Name;
                if (field.ScdFieldType == ScdFieldType.SurrogateKey)
                {
                    SurrogateKeys.Add(field.Name, field.Name);
                }
            }

            // The layout is refilled with only the filtered, renamed fields.
            layout.Fields.Clear();
            layout.Fields.AddRange(fields);
            
            return layout;
        }
        
        private bool IsFieldEligibleForDimension(DbLayoutField field)
        {
            // With the option off, every dimension field is eligible.
            return !Options.OmitScdControlFields || DimensionEligibleFieldTypes.Contains(field.ScdFieldType);
        }
    }
}
