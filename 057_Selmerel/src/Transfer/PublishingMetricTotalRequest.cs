/*
 * Builds the metric info for a TotalRequest REST API whose SQL counts the non-null LogId values in
 * ApiLogs, returned under the Calculation alias, with the card title and unit taken from the
 * metric constants.
 */
using Selmerel.Core;
using Selmerel.Visualization;

namespace Selmerel.Transfer;

/// <summary>
/// Generates REST API for output of total requests
/// </summary>
public class PublishingMetricTotalRequest : PublishingMetricFlowGeneration
{
    public PublishingMetricTotalRequest(IServerComponentHost host) : base(host) { }

    protected override MetricGenerationInfo GetMetricGenerationInfo()
    {
        var metricGenerationInfo = new MetricGenerationInfo
        {
            Resource = "TotalRequest",
            QueryText = GetQueryText(),
            MetricProperties = new CardMetricProperties(MetricContants.TotalRequestTitle, MetricContants.TotalRequestUnit), 
        };

        return metricGenerationInfo;
    }

    private string GetQueryText()
    {
        var query = new SqlQuery();
        // With no Topn or where clause, every row of ApiLogs is counted.
        query.Select.AddColumn(new SqlFunction("COUNT", new SqlColumn("LogId")), MetricContants.Calculation);
        query.From = new SqlFrom("ApiLogs", "ApiLogs");

        return Host.DbInfo.CreateSqlCodeGenerator(query).GenerateSql();
    }
}
