using Selmerel.Core;

namespace Selmerel.Transfer.Workflow
{
    /// <summary>
    /// A <see cref="WorkflowAction"/> to run a <see cref="TransferJob"/>
    /// </summary>
    [FlowTemplateName("RunTransfer")]
    public class WorkflowItemDataStartTransferJob : WorkflowItemDataStartJobBase
    {
        /// <summary>
        /// Initializes a new instance of <see cref="WorkflowItemDataStartTransferJob"/>
        /// </summary>
        public WorkflowItemDataStartTransferJob()
        {
            // The outbound type is fixed here, and CreateOutput always builds this type.
            OutboundType = typeof(WorkflowTransferJobOutbound);
        }

        /// <summary>
        /// Initializes a new instance of <see cref="WorkflowItemDataStartTransferJob"/>
        /// </summary>
        /// <param name="setting">Instance of <see cref="TransferSetting"/></param>
        public WorkflowItemDataStartTransferJob(TransferSetting setting)
            :this()
        {
            Setting = setting;
        }

        /// <summary>
        /// User defined properties for the transfer job.
        /// </summary>
        public TransferSetting Setting { get; set; }

        public bool IsProfileOnly { get; set; }
        
        public override object CreateOutput(ITaskMonitoringInfo info)
        {
            // Other monitoring info is passed to the outbound as is. It then only takes transfer
            // counts if it is TransferMonitoringInfo.
            if (info is not JobMonitoringInfo jobInfo)
                return new WorkflowTransferJobOutbound(info);

            // When a job has child infos, only the first child supplies the output. Any further
            // children are ignored.
            if (jobInfo.ChildMonitoringInfos.Count != 0)             
                return new WorkflowTransferJobOutbound(jobInfo.ChildMonitoringInfos[0]);
            
            return new WorkflowTransferJobOutbound(info);
        }

        public override ITaskProcessor CreateTaskProcessor(WorkflowRuntimeContext context)
        {
            return new RunTransferProcessor(context, this);
        }
    }
}
