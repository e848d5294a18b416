/*
 * Excel report layouts: summary, crosstab or time series; Summary is the default.
 */
namespace Selmerel.Transfer.Dataflow
{
    public enum ExcelReportType
    {
        Summary,
        CrossTab,
        TimeSeries,
    }
}
