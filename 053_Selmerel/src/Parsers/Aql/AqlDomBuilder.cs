/*
 * Walks a parsed AqlQuery and records its clauses in a shared AqlNodeInfo: top, skip, group-by
 * items, order-by, the WHERE filter and the paths that select items depend on. Where passes the
 * table name saved by From into DistributeFilter, so From must be visited first. AqlQuery.Accept
 * keeps that order.
 */
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.RulesEngine;

namespace Selmerel.Parsers.Aql;

public abstract class AqlDomBuilder : AqlVisitorBase
{
	private string FromObjectName;

	protected AqlDomBuilder(IQueryMetaProvider dataModel, AqlNodeInfo nodeInfo)
		: base(dataModel)
	{
		NodeInfo = nodeInfo;
	}

	private AqlNodeInfo NodeInfo { get; }

	/// <summary>
	/// Sends every AQL node back through its own Accept, so clause nodes reach the overrides below.
	/// </summary>
	protected override void RunVisitor(AqlBase expr)
	{
		expr.Accept(this);
	}

	public override void From(AqlFrom from)
	{
		FromObjectName = from.FromObject.Token;
	}

	public override void Where(AqlWhere where)
	{
		if (where.Condition == null)
			return;

		where.Condition = NodeInfo.DistributeFilter(DataModel, NodeInfo, where.Condition, FromObjectName);

		// DistributeFilter's result replaces the node's condition. A null result means nothing is
		// added to NodeInfo.Filter.
		if (where.Condition != null)
			NodeInfo.Filter.Add(where.Condition);
	}

	public override void Top(AqlTop top)
	{
		NodeInfo.Top = top.Value;
	}

	public override void Skip(AqlSkip skip)
	{
		NodeInfo.Skip = skip.Value;
	}

	public override void OrderBy(AqlOrderBy orderBy)
	{
		NodeInfo.DistributeOrderBy(orderBy);
	}

	public override void GroupBy(AqlGroupBy groupBy)
	{
		NodeInfo.GroupBy.AddRange(groupBy.Items);
	}

	public override void Select(AqlSelect select)
	{
		select.Items.Cast<AqlSelectItem>().ForEach(AddSelectPath);
	}

	protected virtual void AddSelectPath(AqlSelectItem item)
	{
		// Every dependency path found in the item's expression is registered on NodeInfo.
		foreach (var path in DependencyGenerator.GetDependencies(item.Expression))
		{
			NodeInfo.AddSelectPath(path);
		}
	}
}
