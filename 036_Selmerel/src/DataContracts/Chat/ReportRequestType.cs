/*
 * Enumerates requestable report layouts and chart kinds. The chart members parallel GraphType, but
 * the last three are named differently.
 */
using Selmerel.Core.AI.Tools;

namespace Selmerel.DataContracts.Chat
{
    public enum ReportRequestType
    {
        List,
        Summary,
        CrossTab,
        TimeSeries,
        Pie,
        Bar,
        Line,
        TimeSeriesChart,
        Composed,
        Scatter,
        Area,
        Scorecard,
        UnknownChart,
        NotAvailableChart
    }
}
