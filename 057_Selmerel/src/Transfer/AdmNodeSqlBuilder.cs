/*
 * Builds the SQL query for one AQL node, with the context doing all the translation to SQL. Top
 * and skip apply only to a root node that has a query. Columns come from elements with the same
 * cardinality as the node, followed by FROM and joins. WHERE parts, the node filter and ORDER BY
 * come next, and referenced nodes get an upward join last. The context's NodeProperties must hold
 * an entry for the node.
 */
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Parsers.Aql;
using Selmerel.RulesEngine;

namespace Selmerel.Transfer
{
	public class AdmNodeSqlBuilder
	{
		private readonly AdmRuntimeContext Context;

		private readonly AqlNodeInfo NodeInfo;

		public AdmNodeSqlBuilder(AdmRuntimeContext context, AqlNodeInfo nodeInfo)
		{
			Context = context;
			NodeInfo = nodeInfo;
		}

		public SqlQuery Build()
		{
			AqlQuery aql = NodeInfo.Query;
			var sql = new SqlQuery();

			if (aql != null && NodeInfo.Parent == null)
				AddTopAndSkip(aql, sql);

			sql.Select.SelectItems.AddRange(BuildSelect(NodeInfo));

			sql.From = Context.BuildFrom(NodeInfo);

			IEnumerable<SqlJoinSimple> joins = Context.BuildJoins(NodeInfo, sql);

			joins.ForEach(sql.AddJoin);

			AqlNodeProperties properties = Context.NodeProperties[NodeInfo];
			// The reader where clause stored on the node's layout is ANDed into the WHERE.
			if (!string.IsNullOrEmpty(properties.DbLayout?.ReaderOptions?.WhereClause))
			{
				sql.Where.AddSnippet(properties.DbLayout?.ReaderOptions?.WhereClause,
					SqlBinaryOperatorType.And);
			}

			if (aql?.Where?.Condition != null)
			{
				// The AQL condition is typechecked against the meta tree of the node's entity
				// before being translated.
				LangProcessor.TypecheckExpression(aql.Where.Condition, Context.ModelInfo.GetMetaObjectTree(NodeInfo.Meta.Name), true);
				sql.Where.Expression = Context.ToSqlExpression(aql.Where.Condition);
			}

			Context.AddFilter(sql, NodeInfo);

			if (aql?.OrderBy != null)
				sql.OrderBy.Columns.AddRange(Context.BuildOrderBy(aql.OrderBy));

			if (NodeInfo.MemberType == MemberType.Referenced)
				Context.AddUpwardJoin(NodeInfo, sql);

			return sql;
		}

		private static void AddTopAndSkip(AqlQuery aql, SqlQuery sql)
		{
			// Top and skip are set only for values above zero; null or zero adds neither.
			if (aql.Select.Top != null && aql.Select.Top.Value > 0) sql.Topn = new SqlTopn(aql.Select.Top.Value);

			if (aql.Skip is { Value: > 0 }) sql.Skipn = new SqlSkipN(aql.Skip.Value);
		}

		private IEnumerable<SqlSelectItem> BuildSelect(AqlNodeInfo node)
		{
			return node.ElementsWithSameCardinality.Select(BuildSelectItem);
		}

		private SqlSelectItem BuildSelectItem(ObjectPath path)
		{
			return new SqlSelectItemColumn
			{
				Column = Context.PathToSqlColumn(path)
			};
		}
	}
}
