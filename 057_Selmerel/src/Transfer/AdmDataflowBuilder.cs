/*
 * Turns the AQL node tree held in the shared context into a dataflow document. Build creates a new
 * document in Context.Dataflow, and every other method writes into it, so they only work during a
 * Build call. Each node gets a source action, and its child and referenced members are then joined
 * onto it recursively. An optional sort and a passthrough output named "$Output" follow, and the
 * output becomes the preview action. For relational joins, the prefix under which the right-side
 * fields were flattened is recorded in PathToPrefixMap, so later filter expressions and the output
 * mapping can resolve those names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.DataModel;
using Selmerel.Parsers.Aql;
using Selmerel.RulesEngine;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer
{
	public class AdmDataflowBuilder
	{
		/// <summary>
		/// Keyed by a member's full path string. The value is that path with its first node removed
		/// plus "$", which is the prefix given to the member's fields in a relational join.
		/// AddFilter passes the map to MapPathToPrefix so filter conditions use the flattened
		/// names.
		/// </summary>
		private readonly Dictionary<string,  string> PathToPrefixMap = new Dictionary<string, string>();

		protected readonly AdmRuntimeContext Context;

		public AdmDataflowBuilder(AdmRuntimeContext context)
		{
			Context = context;
		}

		public DataflowDocument Build()
		{
			Context.AqlNodeInfo.SetParent(null);

			// A new document is created on each call, flagged for auto layout on its next load and
			// marked ready for preview.
			Context.Dataflow = new DataflowDocument
			{
				AutoLayoutOnNextLoad = true,
				IsReadyForPreview = true
			};

			// Returns the last action of the source and join chain, which the sort and the output
			// then hang off.
			var lastAction = BuildActionAndJoins(Context.AqlNodeInfo);

			// Refreshes the meta objects after the joins were added, so the sort and the output
			// mapping work on the current layouts.
			Context.Dataflow.ResetMetaObjects();

			lastAction = AddSort(Context.AqlNodeInfo, lastAction);

			AddOutput(lastAction);

			// "$Output" is the name AddOutput gives its action, so this lookup finds the action
			// just added.
			Context.Dataflow.PreviewAction = Context.Dataflow.Actions["$Output"];

			// Under QA, debug or instrumentation, the document is also saved to the test data
			// folder as AqlFlow.df before the final cleanup.
			if (JaldaLinContext.IsQaOrDebugOrInstrumentationOn)
			{
				Context.Dataflow.Save(FilePath.Combine(JaldaLinContext.Paths.TestData, "AqlFlow.df"));
			}

			Context.Dataflow.ResetMetaObjects();
			// Drops maps that no longer resolve after the last meta refresh.
			Context.Dataflow.RemoveInvalidMaps();
			return Context.Dataflow;
		}

		protected virtual FlowDocumentItemAction BuildActionAndJoins(AqlNodeInfo info)
		{
			// The node's source comes first. Each Child member and then each Referenced member is
			// joined onto the running left action, and each join becomes the left input of the
			// next one. Members of any other type are skipped.
			FlowDocumentItemAction left = CreateSourceAction(info);

			foreach (AqlNodeInfo member in info.Nodes.Values.Where(item => item.MemberType == MemberType.Child).Concat(
				         info.Nodes.Values.Where(item => item.MemberType == MemberType.Referenced)))
			{
				left = CreateJoin(member, left);
			}

			return left;
		}

		protected FlowDocumentItemAction CreateJoin(AqlNodeInfo member, FlowDocumentItemAction left)
		{
			// Builds the right side's own source and join chain first.
			FlowDocumentItemAction right = BuildActionAndJoins(member);

			// A flat relational join is used only when the member is a child, the left output is
			// not a tree, and the right chain does not end in a TreeJoin. In every other case a
			// tree join nests the right output as a collection.
			bool isRelational = member.MemberType == MemberType.Child &&
			                    left.OutboundMeta.IsTree() == false &&
			                    right.ActionTemplateName !=
			                    "TreeJoin";

			FlowDocumentItemAction join = BuildJoinAndAddLeft(member, left, isRelational);

			if (isRelational)
			{
				// Right-side fields are copied into the join layout under the prefix, and join
				// keys use the same prefix.
				string rightPrefix = member.Path.ToString().RemoveNode(0) + "$";
				PathToPrefixMap[member.Path.ToString()] = rightPrefix;
				Context.Dataflow.CopyLayoutAndMap(right.ItemData.GetOutboundMeta(), join, join.Name,
					rightPrefix);
				SetJoinKeys(member, join, rightPrefix);
			}
			else
			{
				// The right meta is added as a recursive collection object named after the
				// member's last path node. It is then auto-mapped from the right action, and the
				// join keys address it as "join.object.".
				IMetaObject intermediate = ((ICanAddMember) join.ItemData).AddObject(join.Name, right.ItemData.GetOutboundMeta(),
					new AddObjectOptions
					{
						IsRecursive = true,
						IsCollection = true,
						NewName = member.Path.LastNode.Name
					});
				string name = join.Name + '.' + intermediate.Name;
				Context.Dataflow.ResetMetaObjects();
				Context.Dataflow.AutoMap(right.Name, name, false, true);
				SetJoinKeys(member, join, name + ".");
			}

			// Multi-path filters are not applied at the source (CreateSourceAction only does
			// single-path ones), so they go after the join, where all joined fields exist.
			if (member.FilterHasMultiplePaths)
				return AddFilter(member, join);

			return join;
		}

		private void AddOutput(FlowDocumentItemAction previous)
		{
			var output = new FlowDocumentItemAction("Passthru2", "$Output");
			var itemData = (DataflowItemDataPassthrough2) output.ItemData;
			AddTopAndSkip(itemData);

			Context.Dataflow.AddAction(output, false);
			// The output layout is the root node's meta, and the last action's outbound meta is
			// mapped into it recursively.
			Context.Dataflow.SetLayout(output, Context.AqlNodeInfo.BuildMeta());

			ObjectPath source = new ObjectPath(previous.OutboundMeta);
			MapToFinalOutput(source, new ObjectPath(output.InboundMeta));
		}

		private void AddTopAndSkip(DataflowItemDataPassthrough2 itemData)
		{
		}

		protected virtual void MapToFinalOutput(ObjectPath source, ObjectPath target)
		{
			// An object with no elements gets an anchor map; otherwise its elements are mapped one
			// by one. Children and referenced objects are then walked with the same meta on both
			// sides.
			if (target.Meta.Elements.Count == 0)
				AddAnchorMap(source, target);
			else
				MapElements();

			foreach (IMetaObject child in source.Meta.Children)
				MapToFinalOutput(new ObjectPath(source, child), new ObjectPath(target, child));

			foreach (IMetaObject obj in source.Meta.Referenced)
				MapToFinalOutput(new ObjectPath(source, obj), new ObjectPath(target, obj));

			return;

			void MapElements()
			{
				foreach (IMetaElement element in source.Meta.Elements)
				{
					if (element.Name.Contains("$"))
						ResolvePrefixAndMap(element);
					else
						AddStraightMap(element);
				}
			}

			void ResolvePrefixAndMap(INamed element)
			{
				string from = $"{source}.{element.Name}";
				// "$" marks a field flattened by a relational join, so "$" becomes "." to reach
				// the nested target. For example, "Lines$Qty" maps to "{target}.Lines.Qty".
				string to = $"{target}.{element.Name.Split('$').ToDelimitedString(".")}";
				Context.Dataflow.Maps.Add(from, to);
			}

			void AddStraightMap(INamed element)
			{
				// Elements that have no element of the same name in the target are left unmapped.
				if (target.Meta.Elements.Contains(element.Name))
					Context.Dataflow.Maps.Add($"{source}.{element.Name}", $"{target}.{element.Name}");
			}
		}

		protected void AddAnchorMap(ObjectPath source, ObjectPath target)
		{
			Context.Dataflow.Maps.Add($"{source}", $"{target}", MapType.UserAnchor);
		}

		protected virtual void MapElement(IMetaElement element)
		{
		}

		private FlowDocumentItemAction BuildJoinAndAddLeft(AqlNodeInfo info, FlowDocumentItemAction left, bool isRelational)
		{
			// The name is the action template, and the action is named "Join_" plus the path with
			// dots turned into underscores.
			string name = isRelational ? "Join" : "TreeJoin";

			var join = new FlowDocumentItemAction(name, "Join_" + info.Path.ToStringWithoutDefault().Replace('.', '_'));
			
			if(isRelational)
				((DataflowItemDataRelationalJoin) join.ItemData).JoinType = 
					info.Filter.Count == 0 ? RelationalJoinType.LeftOuter : RelationalJoinType.Inner;
			
			var joinItemData = (DataflowItemDataJoinBase) join.ItemData;
			joinItemData.SortLeftInput = joinItemData.SortRightInput = true;
			Context.Dataflow.AddAction(join, false);

			Context.Dataflow.ResetMetaObjects();
			// Reset first so the new join's meta is visible to AutoMap, which maps the left action
			// into it.
			Context.Dataflow.AutoMap(left.Name, join.Name, true, true);

			return join;
		}

		private void SetJoinKeys(AqlNodeInfo info, FlowDocumentItemAction join, string rightPrefix)
		{
			var joinItemData = (DataflowItemDataJoinBase) join.ItemData;
			foreach (IRelationshipField element in info.Relationship.Fields)
				AddJoinKey(joinItemData, element, rightPrefix);
		}

		private void AddJoinKey(DataflowItemDataJoinBase joinItemData, IRelationshipField relElement,
			string rightPrefix)
		{
			string leftKey = relElement.ChildElementName ?? "";
			string rightKey;
			// Example: with prefix "Lines$" and parent element "OrderId", the right key is
			// "Lines$OrderId", while the left key is the child element name, or "" if it is null.
			rightKey = rightPrefix + relElement.ParentElementName;
			var joinMergeKeyItem = new JoinMergeKey
			{
				LeftKey = leftKey,
				RightKey = rightKey
			};
			joinItemData.JoinKeys.Add(joinMergeKeyItem);
		}

		private FlowDocumentItemAction CreateSourceAction(AqlNodeInfo info)
		{
			// Looks up by entity name, falling back to the name of the path's meta.
			var source = Context.ModelInfo.GetSourceCloneForQuery(info.EntityName ?? info.Path?.Meta?.Name);

			RemoveUnusedElementsIfApplicable(source, info);

			Context.Dataflow.AddAction(source, false);

			// When the clone's name differs from the node path with dots turned into underscores,
			// the document is told of the rename.
			string originalName = info.Path?.ToString().Replace(".", "_");

			if (originalName != null && originalName != source.Name)
				Context.Dataflow.ObjectRenamed(originalName, source.Name);

			string whereClause = Context.AddUpwardJoinsAndFilters(info);

			// A where clause from upward joins and filters is pushed into the database reader as
			// is, without an added WHERE keyword. Otherwise a single-path filter becomes a Filter
			// action after the source.
			if (!string.IsNullOrWhiteSpace(whereClause) && source.ItemData is
				    DataflowItemDataSourceDatabase sourceItemData)
			{
				sourceItemData.DbLayout.ReaderOptions.WhereClause = whereClause;
				sourceItemData.DbLayout.ReaderOptions.DoNotAddWhereKeywordToUserWhereClause = true;
			}
			else if (info.FilterHasMultiplePaths == false)
				return AddFilter(info, source);

			return source;
		}

		private void RemoveUnusedElementsIfApplicable(FlowDocumentItemAction source, AqlNodeInfo nodeInfo)
		{
			if (source.ItemData is not DataflowItemDataSourceDatabase sourceItemData)
				return;

			DbLayout layout = sourceItemData.DbLayout;

			// Takes the last node name of each used path. Two used paths ending in the same name
			// make ToDictionary throw.
			var elementsUsed = nodeInfo.ElementsUsed.Select(item => item.Value.LastNode.Name).ToDictionary(item => item,
				item => item);

			// Every field not named by a used element is removed, so an empty ElementsUsed leaves
			// no fields.
			layout.Fields.RemoveAll(item => !elementsUsed.ContainsKey(item.Name));
		}

		private FlowDocumentItemAction AddFilter(AqlNodeInfo info, FlowDocumentItemAction source)
		{
			if (info.Filter.Count == 0)
				return source;

			string filterName = source.Name + "_Where";
			var filter = new FlowDocumentItemAction("Filter", filterName);
			Context.Dataflow.ResetMetaObjects();
			// Inserts the filter right after the action and blocks until the insert finishes. The
			// condition's paths are then rewritten relative to the root entity using
			// PathToPrefixMap.
			Context.Dataflow.InsertAction(filter, source.Name, DropAction.InsertAfter, null, true, null).Wait();
			var itemData = (DataflowItemDataFilter) filter.ItemData;
			var conditionStr = LangProcessor.GetConditionExpression(info.Filter).Expression;
			itemData.Expression = itemData.MapPathToPrefix(conditionStr, Context.AqlNodeInfo.EntityName, PathToPrefixMap);
			return filter;
		}

        protected FlowDocumentItemAction AddSort(AqlNodeInfo info, FlowDocumentItemAction previous)
		{
			if (info.OrderBy.Count == 0)
				return previous;

			var sort = new FlowDocumentItemAction("Sort", "$OrderBy");
			Context.Dataflow.InsertAction(sort, previous.Name, DropAction.InsertAfter, null, false, null).Wait();
			var itemData = (DataflowItemDataSort) sort.ItemData;

			info.OrderBy.ForEach(orderByItem =>
			{
   				// Only the first dependency of each ORDER BY expression is used. For example,
   				// "Order.Lines$Qty" becomes "Order.Lines.Qty" and then "Lines.Qty", while a
   				// single-node path is kept.
   				string path = DependencyGenerator.GetDependencies(orderByItem.Expression).First().ToStringWithoutDefault();

				path = path.Replace('$', '.');

				if (path.GetNodeCount('.') > 1) path = path.RemoveFirstNode('.');

				itemData.SortKeys.Add(new SortKey(path, orderByItem.IsDescending ? SortOrder.Descending : SortOrder.Ascending));
			});

			// Every field of the sort layout is marked readable and writable.
			itemData.Layout.Fields.Cast<BaseField>()
				.ForEach(item => { item.CanRead = item.CanWrite = true; });

			return sort;
		}
	}
}
