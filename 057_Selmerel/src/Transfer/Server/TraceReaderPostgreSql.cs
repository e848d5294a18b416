/*
 * Builds the PostgreSQL trace query as a chain of common table expressions. ChildJobs collects
 * every descendant job id of parentId, and ChildJobsAndTopParent adds parentId itself. Ids limits
 * and orders trace rows inside the id range, and the final statement joins JobTrace to Ids on Id.
 * BuildCte puts these pieces together and marks the WITH clause recursive.
 */
namespace Selmerel.Transfer.Server
{
    public class TraceReaderPostgreSql : TraceReaderSqlServer
    {
        private const string STR_childJobs = "ChildJobs";
        private const string STR_ChildJobsAndTopParent = "\"ChildJobsAndTopParent\"";
        private const string STR_Ids = "Ids";
        private const string STR_JobId = "JobId";

        public TraceReaderPostgreSql(Core.DatabaseInfo dbInfo) : base(dbInfo) { }

        /// <summary>
        /// Defines ChildJobsAndTopParent as the JobId column of ChildJobs unioned with a one-row
        /// select of the constant parentId, so the set holds the parent as well as its descendants.
        /// For parent 5 with children 7 and 9 it yields 7, 9 and 5.
        /// </summary>
        private static void AddChildJobsAndTopParent(long parentId, Core.SqlWithCte cte)
        {
            var select = new Core.SqlQuery();

            select.From.Table = new Core.SqlTableForCte(STR_childJobs);
            select.Select.AddColumn(STR_JobId);

            var unionChild = new Core.SqlQuery();

            unionChild.Select.SelectItems.Add(
                new Core.SqlSelectItemExpression()
                {
                    Expression = new Core.SqlConstant(parentId, default(Core.DataType))
                });

            select.Union = new Core.SqlUnion()
            {
                UnionQuery = unionChild
            };

            var parentCte = new Core.CteExpression()
            {
                Alias = STR_ChildJobsAndTopParent,
                Query = select
            };

            cte.Expressions.Add(parentCte);
        }

        /// <summary>
        /// Expressions are emitted in the order ChildJobs, ChildJobsAndTopParent, Ids, and the
        /// trace query becomes the statement that follows the WITH clause.
        /// </summary>
        protected Core.SqlWithCte BuildCtePgSql(long parentId, Core.TraceItemFilter filter)
        {
            var cte = BuildChildJobsQueryPgSql(parentId);

            AddChildJobsAndTopParent(parentId, cte);

            // Trace query
            var resultQuery = BuildResultQueryPgSql(filter);
            cte.Statements.Add(resultQuery);

            var idsSelectQuery = GetIdsQueryPgSql(filter);

            // Ids CTE
            cte.Expressions.Add(new Core.CteExpression()
            {
                Alias = "\"Ids\"",
                Query = idsSelectQuery
            });

            return cte;
        }

        protected static Core.SqlQuery BuildResultQueryPgSql(Core.TraceItemFilter filter)
        {
            var query = BuildResultSelectAndFrom();

            // Ids.* is appended after the shared columns, so ordinals 0 to 18 still match
            // CreateTraceItem. The join keeps only JobTrace rows whose Id appears in Ids.
            query.Select.SelectItems.Add(
                new Core.SqlSelectItemExpression()
                {
                    Expression = new Core.SqlSnippetExpression("\"Ids\".*")
                });

            var join = new Core.SqlJoinEx()
            {
                JoinQuery = new Core.SqlTable(STR_Ids)
            };

            join.JoinKeys.Add(
                new Core.SqlJoinKey(
                    new Core.SqlColumn("Id", STR_Ids),
                    new Core.SqlColumn("Id", "JobTrace")));

            query.AddJoin(join);

            if (!string.IsNullOrWhiteSpace(filter.SearchText))
            {
                // Single quotes are doubled because the text is pasted into a literal inside a SQL
                // snippet. ILIKE makes this Message match case-insensitive, and unlike BuildWhere
                // it does not search ServerName, RequestId or Id.
                var searchText = filter.SearchText.Replace("'", "''");
                query.Where.AddSnippet(($"\"{nameof(Core.TraceItem.Message)}\" ILIKE '%{searchText}%'"));
            }

            query.OrderBy.AddColumn("Id", "JobTrace", filter.Orientation != Core.FilterOrientation.Begin);

            return query;
        }

        /// <summary>
        /// Selects all columns from the BuildIdsSubquery rows under the alias Trace, keeps those
        /// inside the filter's exclusive id range, and takes the first MaxItems + 1 in the filter's
        /// Id order.
        /// </summary>
        protected static Core.SqlQuery GetIdsQueryPgSql(Core.TraceItemFilter filter)
        {
            var where = BuildIdWhere(filter, STR_Trace);

            var query = new Core.SqlQuery();

            query.Select.SelectItems.Add(new Core.SqlSelectItemExpression() { Expression = new Core.SqlSnippetExpression("*") });

            query.Topn = new Core.SqlTopn() {Count = filter.MaxItems + 1};

            query.OrderBy.Columns.Add(new Core.SqlOrderByColumn(new Core.SqlColumn("Id", STR_Trace), filter.Orientation != Core.FilterOrientation.Begin));

            query.From.Table = new Core.SqlDerivedTable(BuildIdsSubquery(filter), STR_Trace);

            query.Where = where;

            return query;
        }

        /// <summary>
        /// The anchor member selects the direct children of parentId. The union member joins
        /// JobInfo to ChildJobs on ParentId = JobId, so each pass adds the next generation until no
        /// new rows appear. For parent 5 with child 7 and grandchild 9 it yields 7, then 9.
        /// </summary>
        protected static Core.SqlWithCte BuildChildJobsQueryPgSql(long parentId)
        {
            var cte = new Core.SqlWithCte();

            var subSubQuery = new Core.SqlQuery("JobInfo");

            subSubQuery.Select.AddColumn("Id");

            subSubQuery.From.AddHints("NOLOCK");

            subSubQuery.Where.AddBinaryExpression("ParentId", parentId, Core.SqlBinaryOperatorType.Equal);

            var subQuery = new Core.SqlQuery("JobInfo");

            subQuery.Select.AddColumn("Id");

            subQuery.From.AddHints("NOLOCK");
            subQuery.From.AdditionalTables.Add(new Core.SqlTable()
            {
                Name = STR_childJobs
            });

            subQuery.Where.AddBinaryExpression(
                new Core.SqlColumn("ParentId", "JobInfo"),
                new Core.SqlColumn("JobId", STR_childJobs),
                Core.SqlBinaryOperatorType.Equal);

            subSubQuery.Union = new Core.SqlUnion()
            {
                UnionQuery = subQuery
            };

            var childJobsCte = new Core.CteExpression()
            {
                Alias = "\"ChildJobs\"",
                Query = subSubQuery
            };

            // Names the CTE's single output column JobId, which the recursive member and
            // ChildJobsAndTopParent both refer to.
            childJobsCte.AliasFields.Add("\"JobId\"");

            cte.Expressions.Add(childJobsCte);

            return cte;
        }

        protected override Core.SqlWithCte BuildCte(long parentId, Core.TraceItemFilter filter)
        {
            var cte = BuildCtePgSql(parentId, filter);

            // Needed because ChildJobs refers to itself, which PostgreSQL accepts only under WITH
            // RECURSIVE.
            cte.Recursive = true;

            return cte;
        }
    }
}
