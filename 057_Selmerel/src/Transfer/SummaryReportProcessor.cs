/*
 * Processes summary reports. Its group-level rule matches the base: the innermost level while data
 * lines are shown, otherwise the level above it.
 */
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer;

internal class SummaryReportProcessor : ExcelReportProcessor
{
    public SummaryReportProcessor(ExcelLayout sourceLayout, SummaryReport summaryReport, IFlowRuntimeContext context) : base(
        sourceLayout, summaryReport, context)
    {
    }

    public override bool IsGroupBy(int groupByIndex)
    {
        if (Style.ShowDataLines)
        {
            return groupByIndex == GroupByValues.Length - 1;
        }

        return groupByIndex == GroupByValues.Length - 2;
    }
}
