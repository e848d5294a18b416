using System.Diagnostics;
using Selmerel.Core;
using Selmerel.Parsers.Aql;
using Selmerel.RulesEngine;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer;

[DebuggerDisplay("{GetType().Name} {OqlText}")]
internal class AqlQueryContext
{
	public AqlQueryContext(DataModelInfo model)
	{
		ModelInfo = model;
	}

	public readonly DataModelInfo ModelInfo;

	public string                                 OqlText             { get; set; }
	public DataModelDocumentBase                  DataModelDocument   => ModelInfo.ModelDocument;
	public DataModelDocumentBase                  DataModel           => ModelInfo.ModelDocument;
	private IMetaObject                           _Meta;
	private DataModelTreeNode                     _Tree;
	public  DataflowDocument                      Dataflow;
	public  AqlQuery                              Query;
	public  AeExpression                          WhereCondition;
	public  readonly Dictionary<string, string>   QueryToResultElementMap = new();
	public  Dictionary<string, AqlQueryActionInfo> Actions                = new();
	public  List<AqlElement>                      GroupElements           = new();
	public  List<AqlElement>                      OrderElements           = new();
	public  List<AqlElement>                      SelectElements          = new();

	/// <summary>
	/// Resolves the FROM entity by token on each access; Query must be set before this or Tree and
	/// Meta are read.
	/// </summary>
	public IMetaObject From => ((IDataModel)DataModel).MetaObjects[Query.From.FromObject.Token];

    public AqlQueryActionInfo LastActionInfo { get; set; }
    public FlowDocumentItemAction Output     { get; set; }
    public FlowDocumentItemAction LastJoin   { get; set; }

    public bool IsTreeJoin => LastJoin?.ItemData is DataflowItemDataTreeJoin;

    /// <summary>
    /// Built once from the FROM entity and cached, so later changes to Query do not rebuild the
    /// tree.
    /// </summary>
    public DataModelTreeNode Tree => _Tree ??= DataModelDocument.BuildDataModelTree(From.Name, true);

    internal IMetaObject Meta => _Meta ??= Tree.GetMeta(DataModelDocument, new List<string>(), false);

    public AeExpression LeftOverCondition { get; private set; }

	/// <summary>
	/// Parents are registered before the child, so every prefix of a used path also has an entry in
	/// Actions.
	/// </summary>
	public AqlQueryActionInfo GetActionInfo(string entityPath)
	{
		if (Actions.TryGetValue(entityPath, out var info))
			return info;

		var path = new ObjectPath(entityPath);
		path.Validate(Meta, Meta.Name, true);

		if (path.Nodes.Count > 1)
		{
			// Recursion stops at single-node paths; "A.B.C" registers "A.B" and then "A".
			GetActionInfo(path.GetParentPath().ToString());
		}

		var node       = Tree.GetNode(entityPath);
		var entity     = DataModelDocument.Actions[node.Action.Name];

		info = new AqlQueryActionInfo
		{
			ActionMeta = path.Meta,
			Entity = entity,
			Path = path.ToString(),
			TreeNode = node,
			Context = this
		};

		// Stored under the caller's string, not the normalised path.ToString(), so lookups must
		// use the same spelling.
		Actions[entityPath] = info;

		return info;
	}

    public void AddElementUsed(ObjectPath path)
	{
	    // The element path minus its last node names the owning entity, e.g. "Order.Customer.Name"
	    // gives "Order.Customer".
	    var tableName = path.GetPathWithoutElement().ToString();
	    var info      = GetActionInfo(tableName);
	    info.Elements.AddIfNotPresent(path);
	}

	public string GetResultElement(string queryElementPath)
	{
		if (!QueryToResultElementMap.TryGetValue(queryElementPath, out var resultElementPath))
		{
			// Without an explicit mapping the result name flattens the path, e.g. "Order.Total"
			// becomes "Order_Total".
			resultElementPath = queryElementPath.Replace('.', '_');
		}
		
		return resultElementPath;
	}

	public string GetElementName(string elementPath)
	{
		var actionPath = elementPath.RemoveNode(elementPath.GetNodeCount('.'), '.');
		var info       = GetActionInfo(actionPath);

        // Source actions keep the full flattened path as the column name; other actions use only
        // the last node.
        return info.IsSource ? elementPath.Replace('.', '_') : elementPath.GetLastNode('.');
	}

	public string TranslatePath(string elementPath)
	{
	    var actionPath = elementPath.RemoveNode(elementPath.GetNodeCount('.'), '.');
	    var info       = GetActionInfo(actionPath);

        return info.Path + '.' + (info.IsSource ? elementPath.Replace('.', '_') : elementPath.GetLastNode('.'));
	}

	public bool IsPathUsed(string path) => Actions.ContainsKey(path);

	public void DistributeFilters()
	{
		if (WhereCondition is not null)
		{
			// Conditions bound to one entity path become that entity's filter; whatever cannot be
			// pushed down stays in LeftOverCondition.
			LeftOverCondition = LangProcessor.DistributeFilters(WhereCondition, (path, expression, hasMultiplePaths) =>
			{
				var actionInfo = GetActionInfo(path);
				actionInfo.SetFilter(expression);
			});
		}
	}

	private AeExpression DistributeFilters(AeExpression expression)
	{
		// One path means the whole condition can go to a single entity; several paths under AND
		// are split per operand.
		var paths = DependencyGenerator.GetDistinctObjectPaths(expression).ToArray();

		// If it has no paths, then leave it to be included in where clause for the entire query
		if (paths.Length == 0)
		{
			return expression;
		}
		
		// If it has one path, then that means there is only one entity in the condition and it can be incorporated into the entity's filter
		if (paths.Length == 1)
		{
			var actionInfo = GetActionInfo(paths[0].ToString());
			actionInfo.SetFilter(expression);

			// Remove this condition from where clause for the entire query
			return null;
		}

		// If it's an and condition it can be separated out
		if (expression is AeBinaryOp { Operator: AeBinaryOpType.And } binOp)
		{
			// Operands are rewritten in place, so the original WhereCondition tree is modified.
			binOp.Left  = DistributeFilters(binOp.Left);
			binOp.Right = DistributeFilters(binOp.Right);
			
			// if one operand is null, then return the not null one. else return entire expression, since part is remaining
			return binOp.Left == null || binOp.Right == null ? binOp.Left ?? binOp.Right : binOp;
		}

        // It's not and condition or both parts are not separable, so just use the condition as it is
        return expression;
	}

}
