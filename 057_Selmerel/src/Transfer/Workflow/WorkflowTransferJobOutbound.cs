using Selmerel.Core;

namespace Selmerel.Transfer.Workflow
{
    /// <summary>
    /// Defines the output of <see cref="WorkflowItemDataStartTransferJob"/>
    /// in the context of the workflow.
    /// </summary>
    public class WorkflowTransferJobOutbound : WorkflowJobOutboundBase
    {
        public WorkflowTransferJobOutbound()
        {            
        }

        /// <summary>
        /// Without transfer info the three counts stay 0.
        /// </summary>
        public WorkflowTransferJobOutbound(ITaskMonitoringInfo info)
            :base(info)
        {
            // Object could still be null if an old project was opened with the
            // transfer job explicitly placed on the workflow designer
            if (info is TransferMonitoringInfo transferInfo)
            {
                // The counts are copied from the data profile at construction and do not follow
                // later changes to it.
                ProcessedCount = transferInfo.DataProfile.RecordsRead;
                ErrorCount     = transferInfo.DataProfile.RecordsWithErrors;
                WarningCount   = transferInfo.DataProfile.RecordsWithWarnings;
            }
        }

        public int ProcessedCount { get; set; }
        public int ErrorCount { get; set; }
        public int WarningCount { get; set; }
    }
}
