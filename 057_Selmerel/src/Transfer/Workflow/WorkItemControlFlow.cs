/*
 * Runs a control-flow step inline instead of through a task processor. Process calls the
 * overridable ProcessControl and records Completed on a fresh monitoring info. If ProcessControl
 * throws, TerminatedDueToError and the error are recorded on the existing info instead.
 */
using System;
using System.Diagnostics;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer.Workflow
{
    internal class WorkItemControlFlow : WorkItem
    {
        public WorkItemControlFlow(FlowDocumentContext context, FlowDocumentItemAction task)
            : base(context, task, null)
        { }

        public void Process()
        {
            try
            {
                ProcessControl();

                TaskMonitoringInfo = new TaskMonitoringInfo()
                {
                    Name = Name
                };
                TaskMonitoringInfo.Status = Status = JobStatus.Completed;
            }
            catch (Exception ex)
            {
                // The existing info is kept on the error path, so any fields set earlier stay
                // beside the error.
                TaskMonitoringInfo.Status = Status = JobStatus.TerminatedDueToError;
                TaskMonitoringInfo.ErrorInfo = new ErrorInfo(ex);
            }
        }

        protected virtual void ProcessControl() { }
    }
}
