/*
 * Builds the dataflow actions for one entity of a query tree and wires them to the rest of the
 * query. AddSourceAction creates the entity's source action and, where needed, adds a flattener
 * for tree-shaped data and a filter. It then either marks the entity as the base or joins it to
 * its container's current result. Each field copied into a filter or join layout is mapped from
 * ResultAction, and its name is recorded in Context.QueryToResultElementMap under its query path.
 * After the joins are built, AddOutput turns the context's select and order elements into a final
 * "$Output" action, with a sort step when ordering is requested. Filter conditions must be added
 * before AddSourceAction runs, and a container must be added before the entities joined to it.
 */
namespace Selmerel.Transfer
{
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using Selmerel.Core;
    using static Selmerel.Localization.Localizable;
    using Selmerel.Parsers.Aql;
    using Selmerel.RulesEngine;
    using Selmerel.Transfer.Dataflow;

    [DebuggerDisplay("{GetType().Name} {Path}")]
    internal partial class AqlQueryActionInfo
    {
        /// <summary>
        /// Query elements read from this entity; their meta element names decide which source
        /// fields are carried into filter and join layouts.
        /// </summary>
        public readonly ObjectPathDictionaryNoValue Elements = new ObjectPathDictionaryNoValue();

        public AqlQueryContext Context;
        public FlowDocumentItemAction FilterAction;
        public FlowDocumentItemAction JoinAction;
        public FlowDocumentItemAction SourceAction;

        public DataModelTreeNode TreeNode;
        public string Path { get; set; }

        public IMetaObject ActionMeta { get; set; }

        public FlowDocumentItemAction Entity { get; set; }

        public List<AeExpression> FilterConditions { get; set; } = new List<AeExpression>();

        /// <summary>
        /// The end of this entity's chain: the join if one exists, else the filter, else the source
        /// or its flattener. Maps into later actions read from this action's fields.
        /// </summary>
        public FlowDocumentItemAction ResultAction => JoinAction ?? FilterAction ?? SourceAction;

        DataflowDocument Dataflow => Context.Dataflow;

        public bool IsAdded { get; set; }

        public bool IsBaseEntity { get; set; }

        public bool IsSource => SourceAction == ResultAction;

        /// <summary>
        /// The null check matters: with no filter and no chain yet, both sides would be null and
        /// compare equal.
        /// </summary>
        public bool IsFilter => FilterAction != null && FilterAction == ResultAction;

        public string GetElementName(string name)
        {
            // With Path "Order" and name "Id" this gives "Order.Id" while the entity is only a
            // source, and "Order.Src_Id" once a filter or join follows a source named "Src".
            return Path + "." + (IsSource ? name : SourceAction.Name + "_" + name);
        }

        // Adds an Action corresponding to the entity given in TreeNode.Action and which goes into this query
        public FlowDocumentItemAction AddSourceAction(AqlQueryActionInfo container, DataModelInfo dataModelInfo)
        {
            IsAdded = true;

            // Marks this entity as the most recent one added to the query context.
            Context.LastActionInfo = this;

            var sourceName = BuildSourceName();
            // A "DmTable" entity gets a new database source built from its table layout; any other
            // entity reads through the data model's clone of its action.
            var action     = TreeNode.Action.ActionTemplateName != "DmTable" ? BuildForSourceEntity(TreeNode.Action, sourceName, dataModelInfo) : BuildForDataModelEntity(TreeNode.Action, sourceName);

            Dataflow.AddAction(action, false);
            // Set before the flattener and filter are added, so ResultAction already points at the
            // source while they are built.
            SourceAction = action;

            // Check if the item data has tree structure (flattener needed)
            if (action.ItemData is IFlowItemDataWithDualMetas flowItemData && flowItemData.DisplayMeta.IsTree())
            {
                var displayMeta = flowItemData.DisplayMeta;
                // When the display meta references exactly one object, that object is flattened
                // instead of the display meta itself.
                var flatLayout = (displayMeta.Referenced.Count == 1 ? displayMeta.Referenced[0] : displayMeta).GetFlattenedObject();
                // The flattener replaces the source in SourceAction, so filters and joins read the
                // flat fields.
                SourceAction = action = AddFlattenedWithMap(action, flatLayout);
            }

            if (FilterConditions.Count > 0)
            {
                // Runs while ResultAction is still the source, so the filter's fields get names
                // built from Path with dots turned into underscores.
                FilterAction = action = AddFilter(action);
            }

            // An entity without a container is the base of the query; its last action becomes the
            // preview.
            if (container == null)
            {
                IsBaseEntity = true;
                return Dataflow.PreviewAction = action;
            }

            // Otherwise the join that links this entity to its container becomes the preview
            // action.
            return Dataflow.PreviewAction = AddJoin(container);
        }

        private FlowDocumentItemAction AddFlattenedWithMap(FlowDocumentItemAction source, IMetaObject layout)
        {
            var action   = new FlowDocumentItemAction("Expression", "Flattened_" + source.Name);
            var itemData = (DataflowItemDataExpressionList)action.ItemData;

            var flowItemData       = source.ItemData as IFlowItemDataWithDualMetas;
            // True when the display meta only wraps one referenced object and has no elements of
            // its own; the source paths are then prefixed with the source action's name.
            var nestedFlattener    = flowItemData != null && flowItemData.DisplayMeta.Referenced.Count == 1 && flowItemData.DisplayMeta.Elements.Count == 0;
            Dataflow.AddAction(action, false);

            foreach (IMetaElement element in layout.Elements)
            {
                var field = new RecordField(element)
                {
                    FieldRoles = FieldRoles.Input | FieldRoles.Output,
                };
                field.CanRead = field.CanWrite = true;

                itemData.Layout.Fields.Add(field);

                var sourceFieldName = "";
                // A flattened field "Address__City" maps from "Src.Address.City" in the nested
                // case, with "Src" as the source action name, and from "Address.City" otherwise.
                if (nestedFlattener)
                    sourceFieldName = source.Name + "." + field.Name.Replace("__", ".");
                else
                    sourceFieldName = field.Name.Replace("__", ".");

                var targetFieldName = action.Name + "." + field.Name;

                Dataflow.Maps.Add(sourceFieldName, targetFieldName, MapType.Data);
            }

            return action;
        }

        private FlowDocumentItemAction AddFilter(FlowDocumentItemAction source)
        {
            var sourceLayout = source.OutboundMeta;

            var action    = new FlowDocumentItemAction("Filter", "Filter_" + source.Name);
            var dfItem = (DataflowItemDataFilter)action.ItemData;
            Dataflow.AddAction(action, false);

            // Only the fields that later steps read are copied into the filter, not the whole
            // source layout.
            foreach (var metaElement in GetSourceElementsUsed(sourceLayout))
            {
                AddSourceElementAndMap(metaElement, dfItem);
            }

            var cond = FilterConditions;

            // The conditions are combined into one expression, and the resolver then rewrites the
            // paths in it into the field names used in the dataflow.
            dfItem.Condition = new DataflowRouteCondition
            {
                IsActive       = true,
                ExpressionText = new ExpressionMemberResolver(Context).Process(LangProcessor.GetConditionExpression(cond)).Expression,
            };

            return action;
        }

        /// <summary>
        /// Collects the names of the query elements, the child keys of used referenced
        /// relationships and the source's primary keys, removes duplicates and looks each name up
        /// in the source meta.
        /// </summary>
        private IEnumerable<IMetaElement> GetSourceElementsUsed(IMetaObject sourceMeta)
        {
            return Elements.Values.Select(item => item.MetaElement.Name)
                .Concat(TreeNode.Referenced.Where(item => Context.IsPathUsed(Path + "." + item.Name))
                    .SelectMany(item => item.Relationship.Elements)
                    .Select(item => item.ChildElement))
                .Concat(sourceMeta.Elements.Cast<IMetaElement>()
                    .Where(item => Context.DataModel.IsPrimaryKey(sourceMeta.Name, item.Name)).Select(item => item.Name))
                .Distinct().Select(item => sourceMeta.Elements[item]);
        }

        /// <summary>
        /// Adds to the list only. AddSourceAction adds a filter only if the list is non-empty when
        /// it runs, so conditions added later are ignored.
        /// </summary>
        internal void SetFilter(AeExpression left) => FilterConditions.Add(left);

        // Adds an output Expression action that contains all output elements
        public void AddOutput()
        {
            // Without ORDER elements the output is a single passthrough action; otherwise it is a
            // sort chain that ends in "$Output". Either way the result is stored in
            // Context.Output.
            Context.Output = Context.OrderElements.Count == 0 ? AddPassthrough() : AddSort();
        }

        private FlowDocumentItemAction AddPassthrough()
        {
            var action = new FlowDocumentItemAction("Expression", "$Output") { DoNotPushdown = true };

            Context.Dataflow.AddAction(action, false);

            AddElements(action);

            return action;
        }

        private void AddElements(FlowDocumentItemAction outputAction)
        {
            var outputItemData = (DataflowItemDataWithLayout)outputAction.ItemData;

            foreach (var element in Context.SelectElements)
            {
                AddElement(element, outputItemData);
            }
        }

        private RecordField AddElement(AqlElement element, DataflowItemDataWithLayout itemData)
        {
            // Expression elements become a computed field plus input fields for the paths they
            // read; other elements become one field mapped directly from the result action.
            return element.Expresion != null ? AddExpressionElements(element, itemData.Layout, itemData.Name) : AddNonExpressionElement(element, itemData.Layout, itemData.Name);
        }

        private FlowDocumentItemAction AddSort()
        {
            FlowDocumentItemAction sort;
            DataflowItemDataSort itemData;

            // If any select or order element is an expression, the fields are computed in an
            // Expression action that is auto-mapped into the sort. Otherwise the select fields are
            // added directly to the sort layout.
            if (Context.SelectElements.Any(item => item.Expresion != null) || Context.OrderElements.Any(item => item.Expresion != null))
            {
                var expr = new FlowDocumentItemAction("Expression", "Expr_" + Path.Replace('.', '_'));
                AddElements(expr);

                Dataflow.AddAction(expr, false);

                sort = new FlowDocumentItemAction("Sort", "Sort_" + Path.Replace('.', '_'));
                Context.Dataflow.AddAction(sort, false);

                Dataflow.AutoMap(expr.Name, sort.Name, true, true);

                itemData = (DataflowItemDataSort)sort.ItemData;
            }
            else
            {
                sort = new FlowDocumentItemAction("Sort", "Sort_" + Path.Replace('.', '_'));
                Context.Dataflow.AddAction(sort, false);
                itemData = (DataflowItemDataSort)sort.ItemData;

                AddElements(sort);
            }

            foreach (var orderElement in Context.OrderElements)
            {
                // A change in the field count shows that the order element added fields of its
                // own. The returned field is then made non-output and unreadable so the sort key
                // does not show in the result.
                var layoutFieldCount = itemData.Layout.Fields.Count;
                var field            = AddElement(orderElement, itemData);
                if (itemData.Layout.Fields.Count != layoutFieldCount)
                {
                    // Both element builders set Output, so subtracting the flag just clears it.
                    field.FieldRoles = (FieldRoles)(field.FieldRoles - FieldRoles.Output);
                    field.CanRead    = false;
                }

                // Uses the field's final name, which GetUniqueName may have changed.
                itemData.SortKeys.Add(new SortKey { FieldName = field.Name, SortOrder = orderElement.SortOrder });
            }

            var output = new FlowDocumentItemAction("Expression", "$Output") { DoNotPushdown = true };
            Dataflow.AddAction(output, false);

            // The final output takes every field of the sort by auto-mapping.
            Dataflow.AutoMap(sort.Name, output.Name, true, true);

            return output;
        }

        private RecordField AddNonExpressionElement(AqlElement element, BaseLayout layout, string outputActionName)
        {
            var recordField = new RecordField(element.MetaElement)
            {
                FieldRoles = FieldRoles.Input | FieldRoles.Output,
            };
            recordField.CanRead = recordField.CanWrite = true;

            // The alias wins over the meta name, and the name is then made unique within the
            // layout, so two selects of the same element get separate fields.
            recordField.Name = element.Alias ?? recordField.Name;
            recordField.Name = layout.GetUniqueName(recordField.Name);

            layout.Fields.Add(recordField);

            // A plain source still has its meta names; after a filter or join, the renamed field
            // is looked up through the context.
            var sourceFieldName = ResultAction.Name + "." + (IsSource ? element.MetaElement.Name : Context.GetResultElement(element.Path));
            var targetFieldName = outputActionName + "." + recordField.Name;

            Context.Dataflow.Maps.Add(sourceFieldName, targetFieldName, MapType.Data);

            return recordField;
        }

        private RecordField AddExpressionElements(AqlElement element, BaseLayout layout, string outputActionName)
        {
            var newField = new RecordField(element.MetaElement)
            {
                CanRead        = true,
                CanWrite       = true,
                FieldRoles     = FieldRoles.Input | FieldRoles.Output,
                Expression     = new ExpressionMemberResolver(Context).Process(element.Expresion).Expression,
                Name           = element.Alias ?? Strings.Value1,
            };

            if (element.Expresion != null)
            {
                // Clears Input, so the computed field is output-only.
                newField.FieldRoles = (FieldRoles)(newField.FieldRoles - FieldRoles.Input);
            }

            newField.Name = layout.GetUniqueName(newField.Name);

            layout.Fields.Add(newField);

            // Each path the expression reads gets an input-only field mapped from the result
            // action. A name already in the layout is skipped, so expressions that read the same
            // path share one field.
            foreach (var exprPath in element.ExpressionPaths)
            {
                var sourceField = new RecordField(exprPath.MetaElement) { FieldRoles = FieldRoles.Input };

                var resultElement = Context.GetResultElement(exprPath.ToStringWithoutDefault());
                if (!layout.Fields.Contains(resultElement))
                {
                    sourceField.Name = resultElement;
                    var sourceFieldName = ResultAction.Name + "." + (IsSource ? exprPath.MetaElement.Name : resultElement);
                    var targetFieldName = outputActionName + "." + sourceField.Name;

                    layout.Fields.Add(sourceField);
                    Context.Dataflow.Maps.Add(sourceFieldName, targetFieldName, MapType.Data);
                }
            }

            return newField;
        }

        /// <summary>
        /// Source entities are read by a clone of their action in the data model, so building the
        /// query does not change the model's own action.
        /// </summary>
        public static FlowDocumentItemAction BuildForSourceEntity(FlowDocumentItemAction action, string sourceName, DataModelInfo dataModelInfo)
        {
            var newAction = dataModelInfo.GetSourceCloneForQuery(action.Name);
            // A null sourceName keeps the model action's name.
            newAction.Name = sourceName ?? action.Name;

            return newAction;
        }

        public static FlowDocumentItemAction BuildForDataModelEntity(FlowDocumentItemAction action, string sourceName = null)
        {
            if (sourceName == null) sourceName = action.Name;
            var table = (DataModelItemDataEntityTable)action.ItemData;

            var newAction = new FlowDocumentItemAction("DatabaseSource", sourceName);
            var source = (DataflowItemDataSourceDatabase)newAction.ItemData;
            // The layout and database info are deep-copied through XML serialization, so changes
            // to the new source do not reach the model's table.
            source.Layout = table.DbLayout.CloneWithXmlSerialization();
            source.DbInfo = table.DbInfo.CloneWithXmlSerialization();

            // Both DbInfo objects share one new TableInfo copied from the table's.
            source.DbInfo.TableInfo = source.DbLayout.DbInfo.TableInfo = new TableInfo(table.TableInfo);

            return newAction;
        }

        private string BuildSourceName()
        {
            return TreeNode.Name;
        }

        private FlowDocumentItemAction AddJoin(AqlQueryActionInfo container)
        {
            FlowDocumentItemAction join = null;

            // A referenced member gets a relational outer join, unless the context is building
            // tree joins. A table member gets a tree join. Any other case, including a referenced
            // member during a tree join, throws.
            if (TreeNode.MemberType == MemberType.Referenced && !Context.IsTreeJoin)
                join = AddRelationalOuterJoin(container);
            if (TreeNode.MemberType == MemberType.Table)
                join = AddTreeJoin(container);

            if (join == null)
                throw new TransferException(string.Format(Messages.InvalidMemberTypeP0.Text, TreeNode.MemberType));

            // Recording the join on the container too makes it the container's ResultAction.
            // Context.LastJoin lets the next join chain from it.
            Context.LastJoin = join;
            JoinAction = join;
            container.JoinAction = join;

            return join;
        }

        private FlowDocumentItemAction AddRelationalOuterJoin(AqlQueryActionInfo container)
        {
            var join = new FlowDocumentItemAction("Join", "Join_" + Path.Replace('.', '_'));
            var dfItem    = (DataflowItemDataRelationalJoin)join.ItemData;
            // Outer joins keep every row of one input: the container's rows (left) by default, and
            // this entity's filtered rows (right) when a filter exists.
            dfItem.JoinType = FilterAction != null ? RelationalJoinType.RightOuter : RelationalJoinType.LeftOuter;
            dfItem.SortLeftInput = dfItem.SortRightInput = true;

            return MapAndAddJoin(container, join);
        }

        private FlowDocumentItemAction AddTreeJoin(AqlQueryActionInfo container)
        {
            // A tree join maps only its left input here; it gets no right-side fields or join
            // keys.
            var join = new FlowDocumentItemAction("TreeJoin", "TJoin_" + Path.Replace('.', '_'));
            var dfItem    = (DataflowItemDataTreeJoin)join.ItemData;

            AddJoinLeft(container, join);

            return join;
        }

        private FlowDocumentItemAction MapAndAddJoin(AqlQueryActionInfo container, FlowDocumentItemAction join)
        {
            // The join is added before its maps, in the order left input, right input, then keys.
            Dataflow.AddAction(join, false);

            AddJoinLeft(container, join);

            AddRight(join);

            AddJoinKeys(container, join);

            return join;
        }

        private void AddJoinLeft(AqlQueryActionInfo container, FlowDocumentItemAction join)
        {
            var containerMeta = container.ResultAction.OutboundMeta;

            // While the container is only a source, the fields it needs are mapped one by one.
            // Once it ends in a filter, or joins have been chained, everything is auto-mapped from
            // that filter or from Context.LastJoin.
            if (container.IsSource)
            {
                AddLeft(container, join, containerMeta);
            }
            else if (container.IsFilter)
            {
                Dataflow.ResetMetaObjects();
                Dataflow.AutoMap(container.FilterAction.Name, join.Name, true, true);
            }
            else
            {
                Dataflow.ResetMetaObjects();
                Dataflow.AutoMap(Context.LastJoin.Name, join.Name, true, true);
            }
        }

        private void AddLeft(AqlQueryActionInfo container, FlowDocumentItemAction join, IMetaObject containerMeta)
        {
            var joinItemData = (DataflowItemDataWithLayout)join.ItemData;

            // Left-side fields: the container's elements that have meta, this relationship's child
            // keys, the container's primary keys, and the child keys of its used references,
            // without duplicates.
            foreach (var elementName in container.Elements.Values.Where(item => item.MetaElement != null).Select(item => item.MetaElement.Name)
                .Concat(TreeNode.Relationship.Elements.Select(item => item.ChildElement))
                .Concat(containerMeta.Elements.Cast<IMetaElement>().Where(item => Context.DataModel.IsPrimaryKey(containerMeta.Name, item.Name)).Select(item => item.Name))
                .Concat(container.TreeNode.Referenced.Where(item => Context.IsPathUsed(container.Path + "." + item.Name))
                     .SelectMany(item => item.Relationship.Elements).Select(item => item.ChildElement))
                .Distinct())
            {
                var metaElement = containerMeta.Elements[elementName];

                // Called on the container, so the field names and the recorded paths use the
                // container's Path, IsSource and ResultAction.
                container.AddSourceElementAndMap(metaElement, joinItemData);
            }
        }

        private void AddRight(FlowDocumentItemAction join, string subPath = null)
        {
            var rightMetaObject = ResultAction.OutboundMeta;
            var rightData = (DataflowItemDataJoinBase)join.ItemData;

            foreach (var elementName in Elements.Values.Select(item => item.MetaElement.Name)
                .Concat(TreeNode.Relationship.Elements.Select(item => item.ParentElement))
                .Concat(TreeNode.Referenced.Where(item => Context.IsPathUsed(Path + "." + item.Name))
                    .SelectMany(item => item.Relationship.Elements)
                    .Select(item => item.ChildElement))
                .Distinct())
            {
                // Once this entity has a filter or join, its fields were renamed, so the name is
                // looked up through the context before reading the meta.
                var resultElementName = IsSource ? elementName : Context.GetResultElement(Path + "." + elementName);
                var metaElement = rightMetaObject.Elements[resultElementName];
                // With a subPath, the fields go into the nested layout at rightData.Name plus
                // subPath instead of the top-level layout.
                var pathToLayout = string.IsNullOrWhiteSpace(subPath) ? rightData.Name : rightData.Name + subPath;

                var layout = string.IsNullOrWhiteSpace(subPath) ? rightData.Layout : rightData.GetLayout(pathToLayout);

                AddSourceElementAndMap(metaElement, rightData, layout, pathToLayout);
            }
        }

        private void AddSourceElementAndMap(IMetaElement element, DataflowItemDataWithLayout targetItemData)
        {
            AddSourceElementAndMap(element, targetItemData, targetItemData.Layout, targetItemData.Name);
        }

        private void AddSourceElementAndMap(IMetaElement element, DataflowItemDataWithLayout targetItemData, BaseLayout layout, string path)
        {
            // For Path "Order.Lines" and element "Id", the key is "Order.Lines.Id". While IsSource
            // holds, the field is named "Order_Lines_Id"; otherwise it keeps "Id".
            var key = Path + "." + element.Name;
            var recordField = new RecordField(element)
            {
                Name = IsSource ? key.Replace('.', '_') : element.Name,
            };
            layout.Fields.Add(recordField);

            var sourceField = ResultAction.Name + "." + element.Name;
            var targetField = path + "." + recordField.Name;

            // Later additions of the same path overwrite the recorded field name.
            Context.QueryToResultElementMap[key] = recordField.Name;

            Dataflow.Maps.Add(sourceField, targetField, MapType.Data);
        }

        private void AddJoinKeys(AqlQueryActionInfo container, FlowDocumentItemAction join)
        {
            var dfItem = (DataflowItemDataRelationalJoin)join.ItemData;

            foreach (var relElement in TreeNode.Relationship.Elements)
            {
                AddJoinKey(container, dfItem, relElement);
            }
        }

        private void AddJoinKey(AqlQueryActionInfo container, DataflowItemDataRelationalJoin joinItemData, FlowDocumentRelationshipElement relElement)
        {
            // Without a container path there is nothing to build key names from, so no keys are
            // added.
            if (container.Path == null)
            {
                return;
            }

            // Built the same way as the source field names: container "Order" with child
            // "CustomerId" gives "Order_CustomerId", and Path "Order.Customer" with parent "Id"
            // gives "Order_Customer_Id".
            var leftKey = (container.Path + "." + relElement.ChildElement).Replace('.', '_');
            var rightKey = (Path + "." + relElement.ParentElement).Replace('.', '_');

            var joinKey = new JoinMergeKey { LeftKey = leftKey, RightKey = rightKey };
            joinItemData.JoinKeys.Add(joinKey);
        }
    }
}
