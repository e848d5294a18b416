/*
 * Assembles a full select query from its clauses and emits it as SQL text, as a SQL DOM or as OQL
 * text. TypeCheck must run first: it stores the OqlDom that GetSQL and AddToFamily later read,
 * checks each clause present, and requires non-aggregate selected identifiers to appear in GROUP
 * BY. GetSQL builds the family tree on that stored context, then joins select (or COUNT(*)), from,
 * where, an optional raw SQL condition, group by and order by. Where, OrderBy and GroupBy are
 * optional throughout, and From is optional in GetSqlDom, TypeCheck and Accept.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;

namespace Selmerel.Oql
{
    /// <summary>
    /// An OQL query which is complete Oql Select statement.
    /// </summary>
    public class OqlQuery : OqlStatement
    {
        public OqlQuery(OqlBase select, OqlBase from, OqlWhere where, OqlOrderByClause orderBy,
                        OqlGroupByClause groupBy, string sqlWhere)
        {
            // The casts throw InvalidCastException if select or from is another node type; a null
            // argument stays null.
            Select = (OqlSelect) select;
            From = (OqlFrom) from;
            Where = where;
            OrderBy = orderBy;
            GroupBy = groupBy;
            _SqlWhere = sqlWhere;
        }

        public override OqlIdentifier Table
        {
            get { return From.Identifier; }
        }

        public override object GetSqlDom(OqlDom oql)
        {
            SqlQuery query = new SqlQuery {Select = (SqlSelect) Select.GetSqlDom(oql)};
            // From is added to the tree when this query has one.
            if (From != null)
                query.From = (SqlFrom) From.GetSqlDom(oql);
            if (Where != null)
                query.Where = (SqlWhere)Where.GetSqlDom(oql);
            if (OrderBy != null)
                query.OrderBy = (SqlOrderBy)OrderBy.GetSqlDom(oql);
            if (GroupBy != null)
                query.GroupBy = (SqlGroupBy) GroupBy.GetSqlDom(oql);

            return query;
        }

        /// <summary>
        /// Called when an OqlQuery statement is type checked.
        /// </summary>
        /// <param name="oql">The Oql context this oql clause resides in.</param>
        public override void TypeCheck(OqlDom oql)
        {
            // The context is kept because GetSQL and AddToFamily use this stored OqlDom instead of
            // the one they are passed.
            OqlDom = oql;

            Select.TypeCheck(oql);

            if (From != null)
                From.TypeCheck(oql);

            if (Where != null)
                Where.TypeCheck(oql);
            
            if (OrderBy != null)
                OrderBy.TypeCheck(oql);

            if (GroupBy != null)
                GroupBy.TypeCheck(oql);

            // The group-by rule is checked last, once each clause has passed its own check.
            CheckAllNonAggregateSelectElementsPresentInGroupBy(Select, GroupBy);
        }

        public override void Accept(OqlVisitorBase visitor)
        {
            visitor.Push(this);

            // Visit order is From, Select, Where, GroupBy, OrderBy, then VisitQuery for the query
            // itself.
            if (From != null)
                From.Accept(visitor);

            if (Select != null)
                Select.Accept(visitor);

            if (Where != null)
                Where.Accept(visitor);

            if (GroupBy != null)
                GroupBy.Accept(visitor);

            if (OrderBy != null)
                OrderBy.Accept(visitor);

            visitor.VisitQuery(this);
        }

        /// <summary>
        /// Select elements must appear in group by statement if GROUP BY is used
        /// http://stackoverflow.com/questions/908801/sql-all-must-appear-in-group-by-clause
        /// </summary>
        /// <param name="select"></param>
        /// <param name="groupBy"></param>
        private void CheckAllNonAggregateSelectElementsPresentInGroupBy(OqlSelect select, OqlGroupByClause groupBy)
        {
            // For each selected identifier there are three cases. With no GROUP BY and no
            // aggregate anywhere, it passes. With no GROUP BY but some aggregate, as in select
            // name, count(id), it throws. With a GROUP BY, it throws unless a group-by entry has
            // an equal Path. Aggregates are skipped, and other non-identifier expressions are not
            // checked.
            bool hasAggregateFnctions = SelectHasAggregateFnctions(select);
            
            // Every select element is cast to OqlAlias, and any other type throws.
            foreach (OqlAlias element in select.Elements.List)
            {
                OqlBase oqlBase = element.Element;
                if (IsAggregateFunction(oqlBase))
                {
                    continue;
                }

                if (oqlBase is OqlIdentifier)
                {
                    if (groupBy == null)
                    {
                        if (hasAggregateFnctions)
                        {
                            throw new OqlTypeCheckingException(
                                string.Format(Selmerel.Localization.Localizable.Messages.ElementP0MustAppearInAGROUPBYClause.Text, ((OqlIdentifier)oqlBase).Path));
                        }
                    }
                    else if (!IsElementInGroupBy(oqlBase, groupBy))
                    {
                        throw new OqlTypeCheckingException(
                            string.Format(Selmerel.Localization.Localizable.Messages.ElementP0IsUsedInSELECTClauseButWasNotFoundInGROUPBYClause.Text, ((OqlIdentifier)oqlBase).Token));
                    }
                }
            }
        }

        private bool SelectHasAggregateFnctions(OqlSelect select)
        {
            return select.Elements.List.Cast<OqlAlias>().Any(
                alias => IsAggregateFunction(alias.Element));
        }

        private bool IsAggregateFunction(OqlBase element)
        {
            return element is OqlFunction && (element as OqlFunction).IsAggregate;
        }

        private bool IsElementInGroupBy(OqlBase element, OqlGroupByClause groupBy)
        {
            // Every group-by entry is cast to OqlIdentifier, so a GROUP BY holding any other
            // expression throws here. Matching is by Path equality.
            return groupBy.List.Cast<OqlIdentifier>().Any(
                identifier => identifier.Path.Equals((element as OqlIdentifier)?.Path));
        }
        
        /// <summary>
        /// Returns the oql query as a string.
        /// </summary>
        /// <param name="spaces"></param>
        /// <returns></returns>
        public override string ToString(string spaces)
        {
            string s = string.Empty;
            s += Select.ToString();
            s += From.ToString();
            if (Where != null)
                s += Where.ToString();
            if (OrderBy != null)
                s += OrderBy.ToString();
            return s;
        }

        public string GetCountSQL(OqlDom oql)
        {
            // Forces the count form: SELECT COUNT(*) replaces the select list and ORDER BY is left
            // out, while FROM, WHERE and GROUP BY stay.
            return GetSQL(oql, true);
        }


        public override string GetSQL(OqlDom oql)
        {
            return GetSQL(oql, Select.IsCount);
        }

        /// <summary>
        /// Returns the sql string of the query.
        /// </summary>
        /// <param name="oql">The Oql context this oql clause resides in.</param>
        /// <returns></returns>
        private string GetSQL(OqlDom oql, bool isCount)
        {
            string result = string.Empty;

            OqlDom context = OqlDom;

            // The family tree is rebuilt on the stored context before any clause renders its SQL.
            context.BuildFamilyTree();

            if (isCount)
            {
                result += "SELECT COUNT(*) \n";
            }
            else
            {
                result += Select.GetSQL(context) + "\n";
            }

            result += From.GetSQL(context);

            var whereClause = string.Empty;

            if (Where != null)
            {
                whereClause = Where.GetSQL(context) + "\n";
            }

            if (!string.IsNullOrWhiteSpace(_SqlWhere))
            {
                // The raw condition is joined with AND when a WHERE was rendered, or when the
                // passed oql targets MSAccess with joins, the same case in which OqlWhere.GetSQL
                // uses " AND ". Example: WHERE text "WHERE a = 1\n" and _SqlWhere "b = 2" give
                // "WHERE a = 1\n\nAND b = 2".
                if (whereClause != string.Empty ||
                    (oql.SQL.Joins.Count > 0 && oql.DatabaseType == DataProviderType.MSAccess))
                {
                    whereClause += "\nAND ";
                }
                else
                {
                    whereClause += "\nWHERE ";
                }
                whereClause += _SqlWhere;
            }

            result += whereClause;

            if (GroupBy != null)
                result += GroupBy.GetSQL(context) + "\n";

            // OrderBy's SQL begins with its own line break, and ORDER BY is dropped for counts.
            if (OrderBy != null && !isCount)
                result += OrderBy.GetSQL(context) + "\n";

            return result;
        }

        public override void AddToFamily(OqlDom oql, QueryElementType type)
        {
            // Both parameters are ignored: the stored OqlDom is used, Select, OrderBy and GroupBy
            // are registered as Result and Where as Filter, and From is not registered.
            var newOql = OqlDom;
            Select.AddToFamily(newOql, QueryElementType.Result);

            if (Where != null)
                Where.AddToFamily(newOql, QueryElementType.Filter);

            if (OrderBy != null)
                OrderBy.AddToFamily(newOql, QueryElementType.Result);

            if (GroupBy != null)
                GroupBy.AddToFamily(newOql, QueryElementType.Result);
        }

        public OqlSelect Select;

        public OqlFrom From;

        public OqlWhere Where;

        public OqlOrderByClause OrderBy;

        public OqlGroupByClause GroupBy;

        public OqlDom OqlDom;

        /// <summary>
        /// Raw SQL condition appended after the OQL WHERE; null or whitespace means there is none.
        /// </summary>
        private readonly string _SqlWhere;
    }
}
