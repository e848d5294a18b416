/*
 * Picks the report processor from the runtime type of the report and passes the layout and context
 * through. Any other report type throws a TransferException that names that type.
 */
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer;

    internal static class ExcelReportProcessorFactory
    {
        public static ExcelReportProcessor Create(ExcelLayout layout, ExcelReport report, IFlowRuntimeContext context)
        {
            return report switch
            {
                SummaryReport summaryReport => new SummaryReportProcessor(layout, summaryReport, context),
                TimeseriesReport timeseriesReport => new TimeseriesReportProcessor(layout, timeseriesReport, context),
                CrosstabReport crosstabReport => new CrosstabReportProcessor(layout, crosstabReport, context),
                
                _ => throw new TransferException("Report type " + report.GetType().Name + " is not supported.")
            };
        }
    }
