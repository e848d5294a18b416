/*
 * Builds a PublishingLogsGrid REST API that returns the ten most recent ApiLogs rows as a table.
 * It replaces the base flow so that the actions come from ActionGenerationPublishingTable, then
 * adds maps for those actions as the base does. One column list drives both the SQL select list
 * and the column headers handed to the action generator.
 */
using Selmerel.Core;
using Selmerel.DataTransfer.REST.REST_Flows;
using Selmerel.Transfer.Dataflow;
using Selmerel.Visualization;

namespace Selmerel.Transfer;

public class PublishingTableGeneration : PublishingMetricFlowGeneration
{
    public PublishingTableGeneration(IServerComponentHost host) : base(host) { }

    protected override RDataflowDocument GenerateFlow()
    {
        var generatedFlow = new RDataflowDocument();
        generatedFlow.Actions.AddRange(new ActionGenerationPublishingTable(Host, GetMetricGenerationInfo()).GetActions());

        var mappingInfo = new PlotMapsGenerationWrapper(generatedFlow);
        IHasMappingInfo hasMappingInfo = mappingInfo;
        var mapGeneration = new PlotMapsGeneration(hasMappingInfo, false);
        generatedFlow.Maps.AddRange(mapGeneration.GetMapList());

        return generatedFlow;
    }

    protected override MetricGenerationInfo GetMetricGenerationInfo()
    {
        // Columns are built once and used for both the query and ColumnInfo, so the select order
        // and the header order match.
        var columns = GetColumnsInfo();
        var metricGenerationInfo = new MetricGenerationInfo
        {
            Resource = "PublishingLogsGrid",
            MetricProperties = new TableMetricProperties() { Header = MetricContants.MostRecentLogRecords },
            QueryText = GetQueryText(columns),
            ColumnInfo = columns
        };

        return metricGenerationInfo;
    }

    private IEnumerable<MetricNameHeader> GetColumnsInfo()
    {
        // Each entry pairs a database column name with its display header. For example,
        // DurationMilliSeconds is shown as Duration (ms).
        List<MetricNameHeader> columns =
        [
            new MetricNameHeader("ServerName", "Server"),
            new MetricNameHeader("CreateDtTm", "LoggedAt"),
            new MetricNameHeader("ClientIp", "ClientIp"),
            new MetricNameHeader("Method", "Method"),
            new MetricNameHeader("Url", "Url"),
            new MetricNameHeader("Status", "Status"),
            new MetricNameHeader("DurationMilliSeconds", "Duration (ms)"),
        ];
        
        return columns;
    }

    private string GetQueryText(IEnumerable<MetricNameHeader> columns)
    {
        var columnsArray = columns.Select(x => x.Name).ToArray();

        // Topn 10 combined with CreateDtTm descending gives the ten newest rows.
        var query = new SqlQuery() { Topn = new SqlTopn(10) };
        query.Select.AddColumns(columnsArray);
        query.From = new SqlFrom("ApiLogs", "ApiLogs");
        query.OrderBy.AddColumn("CreateDtTm", desc: true);

        return Host.DbInfo.CreateSqlCodeGenerator(query).GenerateSql();
    }
}
