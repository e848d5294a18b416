/*
 * Builds the SqlQuery for the whole AQL query from the root node of an AdmRuntimeContext, which
 * must already hold properties for every node. Build sets top and skip, the select list, the from
 * clause and downward joins, then the reader where clause, the query's where condition and node
 * filters, and finally order by. The result is also stored on the root node.
 */
using Selmerel.Core;
using Selmerel.Parsers.Aql;
using Selmerel.RulesEngine;
using System.Collections.Generic;
using System.Linq;

namespace Selmerel.Transfer
{
    public class AdmSqlBuilder
    {
        private readonly AdmRuntimeContext Context;
        private readonly AqlNodeInfo NodeInfo;

        public AdmSqlBuilder(AdmRuntimeContext context)
        {
            Context = context;
            NodeInfo = context.AqlNodeInfo;
        }

        public SqlQuery Build()
        {
            var aql = NodeInfo.Query;
            var sql = NodeInfo.SqlQuery = new SqlQuery();
            AddTopAndSkip(aql, sql);
            sql.Select.SelectItems.AddRange(BuildSelect());

            sql.From = Context.BuildFrom(NodeInfo);
            sql.AddJoinRange(Context.BuildJoins(NodeInfo, sql));

            var nodeProps = Context.NodeProperties[NodeInfo];

            // A reader where clause from the layout is added as a raw snippet ANDed into the
            // WHERE.
            if (!string.IsNullOrEmpty(nodeProps.DbLayout?.ReaderOptions?.WhereClause))
            {
                sql.Where.AddSnippet(nodeProps.DbLayout?.ReaderOptions?.WhereClause, SqlBinaryOperatorType.And);
            }

            // The condition is type-checked against the root's meta tree, then assigned straight
            // to Where.Expression before the node filters are ANDed in.
            if (aql.Where?.Condition != null)
            {
                LangProcessor.TypecheckExpression(aql.Where.Condition, Context.ModelInfo.GetMetaObjectTree(NodeInfo.Meta.Name), true);
                sql.Where.Expression = Context.ToSqlExpression(aql.Where.Condition);
            }

            Context.AddFilter(sql, NodeInfo);

            if (aql.OrderBy != null)
            {
                sql.OrderBy.Columns.AddRange(BuildOrderBy(aql.OrderBy));
            }

            return sql;
        }

        /// <summary>
        /// Only positive values produce a TOP or a skip; null or 0 adds neither.
        /// </summary>
        private static void AddTopAndSkip(AqlQuery aql, SqlQuery sql)
        {
            if (aql.Select.Top != null && aql.Select.Top.Value > 0)
            {
                sql.Topn = new SqlTopn(aql.Select.Top.Value);
            }

            if (aql.Skip is { Value: > 0 })
            {
                sql.Skipn = new SqlSkipN(aql.Skip.Value);
            }
        }

        private IEnumerable<SqlOrderByColumn> BuildOrderBy(AqlOrderBy orderBy)
        {
            return orderBy.Items
                .Select(item => new SqlOrderByColumn(Context.ToSqlExpression(item.Expression), false)
                {
                    IsDescending = item.IsDescending
                })
                ;
        }

        private IEnumerable<SqlSelectItem> BuildSelect()
        {
            return Context.AqlNodeInfo.Query.Select
                .Items
                .OfType<AqlSelectItem>()
                .Select(si =>
                {
                    // Plain paths become columns aliased through BaseAliasRemoveBathPath; anything
                    // else is converted as an expression and keeps its own alias.
                    return si.Expression is AeIdentifier or AeMemberAccess
                        ? new SqlSelectItemColumn
                          {
                              Column = Context.PathToSqlColumn(si.Expression.Path), 
                              // remove first node in path, and replace '.' with '_', keep same as upwards in hierarchy
                              Alias = RemoveBracketsIfPresent(BaseAliasRemoveBathPath(si)),
                          }
                        : (SqlSelectItem)new SqlSelectItemExpression
                          {
                              Expression = Context.ToSqlExpression(si.Expression), 
                              Alias = RemoveBracketsIfPresent(si.Alias)
                          };
                });
        }

        /// <summary>
        /// An explicit alias wins; otherwise the path drops its first node and dots become
        /// underscores, e.g. "Order.Customer.Name" gives "Customer_Name".
        /// </summary>
        private string BaseAliasRemoveBathPath(AqlSelectItem si)
        {
            return si.Alias?? si.Expression.Path.ToString().RemoveFirstNode().Replace(".", "_");
        }

        /// <summary>
        /// Strips one enclosing pair of square brackets, e.g. "[Total]" becomes "Total"; other
        /// strings are returned unchanged.
        /// </summary>
        internal static string RemoveBracketsIfPresent(string alias)
        {
            return alias.StartsWith("[") && alias.EndsWith("]")
                ? alias.Substring(1, alias.Length - 2)
                : alias;
        }
    }
}
