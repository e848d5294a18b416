/*
 * Builds a dataflow that reads one AQL node and its child collections through SQL query sources,
 * then nests each child under its parent with tree joins. BuildActionAndJoins first generates the
 * SQL, then creates the parent source. It then folds each child in turn onto the running left
 * action, so each join's output becomes the next join's left input. A join copies the left layout,
 * adds the child collection at the child's path, maps the child fields into it and keys it on the
 * relationship fields. Sources for nodes with array members are routed through a Passthru2 action
 * that gives them a tree layout.
 */
using System.Linq;
using Selmerel.Core;
using Selmerel.Parsers.Aql;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer;

public class AdmSqlDataflowBuilder : AdmDataflowBuilder
{
	public AdmSqlDataflowBuilder(AdmRuntimeContext context) : base(context) { }

	/// <summary>
	/// BuildQueries runs first because CreateSourceAction reads SqlQuery to produce the SQL
	/// statement. With no children, the plain source, or its passthru, is returned as is.
	/// </summary>
	protected override FlowDocumentItemAction BuildActionAndJoins(AqlNodeInfo nodeInfo)
	{
		BuildQueries(nodeInfo);

		var left = CreateSourceAction(nodeInfo);

		foreach (var childNode in nodeInfo.ChildNodes)
		{
			// For children A and B, the chain is source, then Join_A, then Join_B, and the last
			// join is returned.
			left = BuildTreeJoin(left, new CollectionAction(childNode, CreateSourceAction(childNode)));
		}

		return left;
	}

    private void BuildQueries(AqlNodeInfo nodeInfo)
    {
        nodeInfo.SqlQuery = Context.BuildQuery(nodeInfo);
        
        nodeInfo.CollectionNodes.ForEach(item =>
        {
            item.SqlQuery = Context.BuildQuery(item);
        });
    }

    private FlowDocumentItemAction BuildTreeJoin(FlowDocumentItemAction left, CollectionAction childInfo)
    {
	    var right = childInfo.Action;

        var join = BuildJoinAndMapLeft(left, childInfo);

        // The child collection is placed on its parent object inside the join. For example, the
        // path Root.Orders.Items becomes Root.Orders after dropping the last node, then
        // Join_I.Orders once the first node is swapped for the join name. The new object takes the
        // child's last node name, Items.
        var leftExpandPath = childInfo.NodeInfo.Path.ToStringWithoutDefault().RemoveLastNode().ReplaceNode(0, join.Name);

        var addObject = ((ICanAddMember) join.ItemData).AddObject(leftExpandPath, right.ItemData.GetOutboundMeta(),
            new AddObjectOptions
            {
                IsRecursive = true,
                IsCollection = true,
                NewName = childInfo.NodeInfo.Path.LastNode.Name
            });

        // For the same example this is Join_I.Orders.Items, the object the right action's fields
        // are auto-mapped into and the prefix used for right-side join keys.
        var childPrefix = childInfo.NodeInfo.Path.ToStringWithoutDefault().ReplaceNode(0, join.Name);

        Context.Dataflow.ResetMetaObjects();

        var autoMap = new AutoMapProperties { Source = right.Name, Destination = childPrefix, CheckRecursion = false };

        Context.Dataflow.AutoMap(autoMap);

        AddJoinKeys(childInfo, childPrefix, join);

        return join;
    }

    /// <summary>
    /// Adds one key pair per relationship field, so a relationship with no fields adds no keys.
    /// With parent element Id and child element OrderId, LeftKey is Join_I.Orders.Id and RightKey
    /// is Join_I.Orders.Items.OrderId.
    /// </summary>
    private static void AddJoinKeys(CollectionAction childInfo, string childPrefix, FlowDocumentItemAction join)
    {
        var parentPrefix = childInfo.NodeInfo.Path.GetParentPath().ToStringWithoutDefault().ReplaceNode(0, join.Name);
        var joinItemData = (DataflowItemDataJoinBase) join.ItemData;

        childInfo.NodeInfo.Relationship.Fields.Cast<IRelationshipField>().ForEach(relElement =>
        {
            var rightKey = childPrefix + "." + relElement.ChildElementName;
            var leftKey = parentPrefix + "." + relElement.ParentElementName;

            joinItemData.JoinKeys.Add(new JoinMergeKey { LeftKey = leftKey, RightKey = rightKey });
        });
    }

    /// <summary>
    /// Maps top-level objects by exact name without creating layout, then adds anchor maps for
    /// objects the name match cannot cover.
    /// </summary>
    protected override void MapToFinalOutput(ObjectPath source, ObjectPath target)
    {
        var autoMap = new AutoMapProperties
        {
            Source = source.TopMetaName,
            Destination = target.TopMetaName,
            AutoCreateLayout = false,
            CheckRecursion = false,
            MatchType = AutoMapperMatchType.ExactName
        };
        Context.Dataflow.AutoMap(autoMap);

        AddAnchorMaps(source, target);
    }

    /// <summary>
    /// Walks the source meta tree through both children and referenced objects, pairing the same
    /// child under source and target. Each target object without elements gets an anchor map.
    /// </summary>
    private void AddAnchorMaps(ObjectPath source, ObjectPath target)
    {
        if (target.Meta.Elements.Count == 0)
        {
            AddAnchorMap(source, target);
        }

        foreach (var child in source.Meta.Children.Cast<IMetaObject>().Concat(source.Meta.Referenced.Cast<IMetaObject>()))
        {
            AddAnchorMaps(new ObjectPath(source, child), new ObjectPath(target, child));
        }
    }

    /// <summary>
    /// The join's layout is auto-created from the left action's output, so the child collection
    /// added later sits on top of the left structure. The right input is sorted.
    /// </summary>
    private FlowDocumentItemAction BuildJoinAndMapLeft(FlowDocumentItemAction left, CollectionAction rightInfo)
    {
        var properties = Context.NodeProperties[rightInfo.NodeInfo];

        var item = new FlowDocumentItemAction("TreeJoin", "Join_" + properties.Alias);

        var join = (DataflowItemDataJoinBase) item.ItemData;
        join.SortRightInput = true;

        Context.Dataflow.AddAction(item, false);

        Context.Dataflow.ResetMetaObjects();

        var autoMap = new AutoMapProperties { Source = left.Name, Destination = item.Name, AutoCreateLayout = true, CheckRecursion = false };
        Context.Dataflow.AutoMap(autoMap);

        return item;
    }

    /// <summary>
    /// The source is added to the dataflow even when a passthru is returned in its place. The
    /// passthru is returned when any node member is an array.
    /// </summary>
    private FlowDocumentItemAction CreateSourceAction(AqlNodeInfo nodeInfo)
    {
        var properties = Context.NodeProperties[nodeInfo];

        var item = new FlowDocumentItemAction("SQLQuerySource", properties.Alias);
        var source = (DataflowItemDataSourceSqlQuery) item.ItemData;
        var layout = source.QueryLayout;

        // Source and reader options share one new DatabaseInfo built from the context's.
        source.DbInfo = layout.ReaderOptions.DbInfo = new DatabaseInfo(Context.DbInfo);
        layout.SqlStatement = Context.DbInfo.GenerateSql(nodeInfo.SqlQuery);

        nodeInfo.ElementsWithSameCardinality.ForEach(item =>
        {
            // Creates one field per element with the node's cardinality, named by the node's
            // element naming.
            layout.Fields.Add(new DbLayoutField(item.MetaElement) {Name = nodeInfo.GetElementName(item)});
        });

        Context.Dataflow.AddAction(item, false);

        return nodeInfo.Nodes.Values.Any(item => item.MemberType == MemberType.Array) 
            ? CreatePassthruWithTreeLayout(nodeInfo, properties) 
            : item;
    }

    /// <summary>
    /// Builds the tree layout from the meta object at the node's path, and drops records whose
    /// mapped members are all null.
    /// </summary>
    private FlowDocumentItemAction CreatePassthruWithTreeLayout(AqlNodeInfo nodeInfo, AqlNodeProperties properties)
    {
        var item = new FlowDocumentItemAction("Passthru2", "Passthru_" + properties.Alias);

        var passthru = (DataflowItemDataPassthrough2) item.ItemData;
        passthru.RemoveMappedMemberRecordsWithAllNullValues = true;

        var meta = MetaObjectBuilder.Build(nodeInfo.ElementsWithSameCardinality, Context.AqlNodeInfo.Name);
        var child = meta.GetMetaFromPath(nodeInfo.Path.ToString());
        var layout = new RecordLayout((IMetaObject)child);
        passthru.Layout = layout;

        Context.Dataflow.Actions.Add(item);

        var elements = nodeInfo.ElementsWithSameCardinality.ToArray();
        elements.ForEach(elementPath =>
        {
            var left = properties.Alias + "." + nodeInfo.GetElementName(elementPath);
            // Assuming the element name holds no dot, an element named Orders$Total maps from
            // Alias.Orders$Total to Passthru_Alias.Orders.Total.
            var right = item.Name + "." + left.GetLastNode('.').Replace("$", ".");

            var map = new FlowDocumentItemMap() {Start = left, End = right};

            Context.Dataflow.Maps.Add(map);
        });

        return item;
    }
}

/// <summary>
/// Pairs a child node with the action that produces its rows, which is either its SQL source or the
/// passthru.
/// </summary>
internal class CollectionAction
{
    public readonly FlowDocumentItemAction Action;
    public readonly AqlNodeInfo NodeInfo;

    public CollectionAction(AqlNodeInfo nodeInfo, FlowDocumentItemAction action)
    {
        NodeInfo = nodeInfo;
        Action = action;
    }
}
