/*
 * Builds the metric info for a ReqPerSecond REST API whose SQL returns one value: the number of
 * ApiLogs rows divided by the span in seconds between the LogType 1 rows with the lowest and
 * highest LogId. Each part is generated as a parenthesized subquery string through the host
 * database's SQL generator and provider, so the SQL dialect follows the host database. The strings
 * are then joined into a division snippet in the outer select.
 */
using Selmerel.Core;
using Selmerel.Visualization;

namespace Selmerel.Transfer;

/// <summary>
/// Generates REST API for output of Requests/Sec
/// </summary>
public class PublishingMetricReqPerSec : PublishingMetricFlowGeneration
{
    public PublishingMetricReqPerSec(IServerComponentHost host) : base(host) { }

    protected override MetricGenerationInfo GetMetricGenerationInfo()
    {
        var metricGenerationInfo = new MetricGenerationInfo
        {
            Resource = "ReqPerSecond",
            QueryText = GetQueryText(),
            MetricProperties = new CardMetricProperties(MetricContants.ReqPerMinTitle,MetricContants.ReqPerMInUnit), 
        };

        return metricGenerationInfo;
    }

    private string GetQueryText()
    {
        var query = new SqlQuery
        {
            Topn = new SqlTopn(1)
        };
        
        // GetNumerator yields the seconds span, used as the divisor, and GetDenominator yields the
        // float row count, used as the dividend. For example, 300 rows over a 60 second span give
        // 300/60 = 5.
        var denominatorQuery = GetNumerator();
        var numeratorQuery = GetDenominator();

        // The count side is cast to float so the division does not truncate to an integer; a zero
        // span, such as with a single request, gives null instead of a division by zero.
        var divisionSnippet = new SqlSnippetExpression(numeratorQuery + "/NULLIF(" + denominatorQuery + ",0)");

        query.AddSelectColumn(new SqlSelectItemExpression(divisionSnippet, MetricContants.Calculation));

        // The outer query reads FROM ApiLogs but selects only the scalar subqueries, so Topn 1
        // keeps the result to a single row.
        query.From = new SqlFrom("ApiLogs", "ApiLogs");

        return Host.DbInfo.CreateSqlCodeGenerator(query).GenerateSql();
    }

    private string GetNumerator()
    {
        var topRequestTime = GetRequestTimeParam();
        var bottomRequestTime = GetRequestTimeParamDesc();
        var numerator = new SqlQuery()
        {
            Topn = new SqlTopn(1),
        };

        var provider = Host.DbInfo.GetProvider();
        // Span in seconds between the LogType 1 row with the lowest LogId and the one with
        // the highest LogId.
        var secondsDiffExpression = provider.GetSecondsDiffExpression(topRequestTime, bottomRequestTime);
        // The provider is given 1 as the value to use for a null span, as when no LogType 1 row
        // exists.
        var secondsDiffWithNoNull = provider.ReplaceNullWithValue(secondsDiffExpression, "1");
        
        numerator.AddSelectColumn(new SqlSnippetExpression(secondsDiffWithNoNull));
        numerator.From = new SqlFrom(new TableInfo("ApiLogs"));
        var numeratorSqlParantheses = new SqlParantheses(numerator);

        return Host.DbInfo.CreateSqlCodeGenerator(numeratorSqlParantheses).GenerateSql();
    }

    private string GetRequestTimeParamDesc()
    {
        var bottomRequestTime = new SqlQuery() {Topn = new SqlTopn(1)};
        bottomRequestTime.AddSelectColumn(new SqlSelectItemColumn("RequestTime"));
        bottomRequestTime.From = new SqlFrom(new TableInfo("ApiLogs"));
        bottomRequestTime.OrderBy = new SqlOrderBy();
        // Highest LogId comes first, so this subquery picks the latest LogType 1 RequestTime.
        bottomRequestTime.OrderBy.AddColumn("LogId", desc: true);
        // Only LogType 1 rows bound the span, while the count in GetDenominator takes every row
        // with a non-null LogId.
        bottomRequestTime.Where.AddBinaryExpression(new SqlColumn("LogType"), 1, SqlBinaryOperatorType.Equal);
        var bottomSqlParantheses = new SqlParantheses(bottomRequestTime);

        return Host.DbInfo.CreateSqlCodeGenerator(bottomSqlParantheses).GenerateSql();
    }

    private string GetRequestTimeParam()
    {
        var topRequestTime = new SqlQuery() {Topn = new SqlTopn(1)};
        topRequestTime.AddSelectColumn(new SqlSelectItemColumn("RequestTime"));
        topRequestTime.From = new SqlFrom(new TableInfo("ApiLogs"));
        topRequestTime.OrderBy = new SqlOrderBy();
        // Lowest LogId is taken as the earliest entry.
        topRequestTime.OrderBy.AddColumn("LogId", desc: false);
        topRequestTime.Where.AddBinaryExpression(new SqlColumn("LogType"), 1, SqlBinaryOperatorType.Equal);
        var topSqlParantheses = new SqlParantheses(topRequestTime);

        return Host.DbInfo.CreateSqlCodeGenerator(topSqlParantheses).GenerateSql();
    }

    private string GetDenominator()
    {
        var denominatorQuery =new SqlQuery();
        // COUNT over LogId skips rows whose LogId is null.
        var logCount = new SqlFunction("COUNT", new SqlColumn("LogId"));

        var dbInfo = Host.DbInfo;
        var sqlCountLogs = dbInfo.CreateSqlCodeGenerator(logCount).GenerateSql();
        var sqlCountLogsAsFloat = dbInfo.GetProvider().CastAsFloat(sqlCountLogs);
        
        denominatorQuery.AddSelectColumn(new SqlSnippetExpression(sqlCountLogsAsFloat));
        denominatorQuery.From = new SqlFrom(new TableInfo("ApiLogs"));
        var denominatorSqlParantheses = new SqlParantheses(denominatorQuery);

        return dbInfo.CreateSqlCodeGenerator(denominatorSqlParantheses).GenerateSql();
    }
}
