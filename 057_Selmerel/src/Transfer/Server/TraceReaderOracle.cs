/*
 * Builds Oracle SQL for the traces of a job and its linked jobs through a hierarchical JobInfo
 * subquery, which starts at parentId and follows ParentId and Id links with CONNECT BY.
 */
using static Selmerel.Localization.Localizable;
namespace Selmerel.Transfer.Server
{
    public class TraceReaderOracle : TraceReaderSqlServer
    {
        public TraceReaderOracle(Core.DatabaseInfo dbInfo) : base(dbInfo) { }

        protected override string BuildQuery(long parentId, Core.TraceItemFilter filter)
        {
            var query = new Core.SqlQuery("JobTrace")
            {
                Topn = new Core.SqlTopn() { Count = filter.MaxItems + 1 },
            };

            query.Select.AddColumns("ActionName", "Message", "CreateDtTm", "Severity", "Level", "ParentJobId", "JobId", "Document", "TraceEvent", "SqlStatement", "RecordText", "ServerName", "ErrorInfo","Id", "RestRequestBody");


            var subQuery = new Core.SqlQuery("JobInfo");
            subQuery.Select.AddColumn("Id");
            subQuery.StartWith = new Core.SqlStartWith
            {
                Expression = Core.SqlBinaryOperator.Create("Id", parentId, Core.SqlBinaryOperatorType.Equal)
            };

            subQuery.ConnectBy = new Core.SqlConnectBy
            {
                PriorLeft = true,
                Left = new Core.SqlColumn("ParentId"),
                Right = new Core.SqlColumn("Id"),
            };

            query.Where.AddBinaryExpression(new Core.SqlColumn("JobId"), new Core.SqlSubquery(subQuery), Core.SqlBinaryOperatorType.In);

            query.OrderBy.AddColumn("Id", "JobTrace", filter.Orientation != Core.FilterOrientation.Begin);

            // BuildWhere is called with no alias, so its Id columns are unqualified. Only its
            // expression is taken, and it is ANDed on only when the filter produced one; otherwise
            // the JobId IN subquery is the sole condition.
            var expression = BuildWhere(filter: filter, alias: null).Expression;

            if(expression is not null)
            {
                query.Where.AddExpression(expression, Core.SqlBinaryOperatorType.And);
            }

            // Rendered with the provider's code generator, so RunQuery receives complete SQL.
            return DbInfo.GetProvider().CreateSqlCodeGenerator(query).GenerateSql();
        }
    }
}
