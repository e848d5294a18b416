/*
 * Produces the SQL for a requests-per-second card metric over the Request table. GetQueryText
 * divides the float-cast row count from GetDenominator by the seconds from GetNumerator between
 * two RequestTime values picked by Id order. Each piece is generated as a parenthesized subquery
 * through the host database's SQL generator, so the provider's own cast and date-difference syntax
 * applies. For example, 120 rows spanning 60 seconds give 2.0.
 */
using Selmerel.Core;
using Selmerel.Visualization;

namespace Selmerel.Transfer
{
    public class PublisihingMetricReqPerSec : PublishingMetricFlowGeneration
    {
        protected override MetricGenerationInfo GetMetricGenerationInfo()
        {
            // The resource name and card title and unit are handed to the base class for flow
            // generation.
            return new MetricGenerationInfo
            {
                Resource = @"ReqPerSecond",
                QueryText = GetQueryText(),
                MetricProperties = new CardMetricProperties(MetricContants.ReqPerMinTitle, MetricContants.ReqPerMInUnit)
            };
        }

        string GetQueryText()
        {
            var selectDivider = new SqlQuery();
            // The outer query reads from Request, so TOP 1 keeps a single result row instead of
            // one identical value per row.
            selectDivider.Topn = new SqlTopn(1);

            var divider = GetNumerator();
            var dividend = GetDenominator();
            // With a single request or all requests in the same second the divisor is zero, and the result is null.
            selectDivider.AddSelectColumn(new SqlSelectItemExpression(new SqlSnippetExpression($"{JaldaLinContext.Host.DbInfo.GetProvider().CastAsFloat(dividend)}/NULLIF({divider},0)"), MetricContants.Calculation));
            selectDivider.From = new SqlFrom(@"Request", @"Request", null);

            return JaldaLinContext.Host.DbInfo.CreateSqlCodeGenerator(selectDivider).GenerateSql();
        }

        string GetNumerator()
        {
            var firstRequestTime = GetRequestTimeParam();
            var lastRequestTime = GetRequestTimeParamDesc();
            // One row holds the seconds difference, wrapped for use as the divisor.
            var selectTotalSeconds = new SqlQuery { Topn = new SqlTopn(1) };
            // Seconds between the RequestTime of the row with the lowest Id and the row with the
            // highest Id.
            var diff = JaldaLinContext.Host.DbInfo.GetProvider().GetSecondsDiffExpression(firstRequestTime, lastRequestTime);
            selectTotalSeconds.AddSelectColumn(new SqlSnippetExpression(diff), null);
            selectTotalSeconds.From = new SqlFrom(new TableInfo(@"Request"), null);

            var parenthesesSnippetEx = new SqlParantheses(selectTotalSeconds);
            return JaldaLinContext.Host.DbInfo.CreateSqlCodeGenerator(parenthesesSnippetEx).GenerateSql();
        }

        string GetRequestTimeParamDesc()
        {
            // This matches GetRequestTimeParam except for the ordering flag, so the two subqueries
            // read RequestTime from opposite ends of the Id order.
            var sqlQuery = new SqlQuery { Topn = new SqlTopn(1) };
            sqlQuery.AddSelectColumn(new SqlSelectItemColumn(@"RequestTime", null));
            sqlQuery.From = new SqlFrom(new TableInfo(@"Request"), null);
            sqlQuery.OrderBy = new SqlOrderBy();
            sqlQuery.OrderBy.AddColumn(@"Id", null, true);

            var parenthesesSnippetEx = new SqlParantheses(sqlQuery);
            return JaldaLinContext.Host.DbInfo.CreateSqlCodeGenerator(parenthesesSnippetEx).GenerateSql();
        }

        string GetRequestTimeParam()
        {
            var sqlQuery = new SqlQuery { Topn = new SqlTopn(1) };
            sqlQuery.AddSelectColumn(new SqlSelectItemColumn(@"RequestTime", null));
            sqlQuery.From = new SqlFrom(new TableInfo(@"Request"), null);

            sqlQuery.OrderBy = new SqlOrderBy();
            // Ascending by Id, so this picks the earliest inserted request.
            sqlQuery.OrderBy.AddColumn(@"Id", null, false);
            var parenthesesSnippetEx = new SqlParantheses(sqlQuery);
            return JaldaLinContext.Host.DbInfo.CreateSqlCodeGenerator(parenthesesSnippetEx).GenerateSql();
        }

        string GetDenominator()
        {
            var selectTotalRequests = new SqlQuery();
            // COUNT(Id) counts only rows whose Id is non-null.
            selectTotalRequests.AddSelectColumn(new SqlFunction("COUNT", new SqlExpression[] { new SqlColumn("Id", null, null) }), null);
            selectTotalRequests.From = new SqlFrom(new TableInfo(@"Request"), null);

            // Parenthesized so the count can be embedded as a scalar subquery in the outer
            // division.
            var parenthesesSnippetEx = new SqlParantheses(selectTotalRequests);
            return JaldaLinContext.Host.DbInfo.CreateSqlCodeGenerator(parenthesesSnippetEx).GenerateSql();
        }
    }
}
