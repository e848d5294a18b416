/*
 * Carries the status, error text and success flag reported as a workflow step's output, filled
 * either from task monitoring info or from an error alone. CreateOutboundMeta describes these
 * fields as an "Output" meta object, which subclasses can extend.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Workflow
{
    public class WorkflowOutboundBase
    {
        public WorkflowOutboundBase()
        {
        }

        public WorkflowOutboundBase(ITaskMonitoringInfo info)
        {
            if (info == null)
            {
                // With null info all fields keep their defaults: null strings and false.
                return;
            }
            Status = info.Status.ToString();
            if (info.ErrorInfo != null)
            {
                ErrorMessage = info.ErrorInfo.Message;
                ErrorStack = info.ErrorInfo.StackTrace;
            }

            // True only for Completed; every other status, including one without an error, gives
            // false.
            CompletedSuccessfully = info.Status == JobStatus.Completed;
        }

        public WorkflowOutboundBase(ErrorInfo errorInfo)
        {
            if (errorInfo == null)
            {
                return;
            }
            // An error alone always counts as TerminatedDueToError, and CompletedSuccessfully stays false.
            Status = JobStatus.TerminatedDueToError.ToString();
            ErrorMessage = errorInfo.Message;
            ErrorStack = errorInfo.StackTrace;
        }

        public string Status { get; set; }
        public string ErrorMessage { get; set; }
        public string ErrorStack { get; set; }
        public bool CompletedSuccessfully { get; set; }

        internal virtual MetaObject CreateOutboundMeta()
        {
            // Four elements in declared order; subclasses such as WorkflowJobOutboundBase append
            // theirs after them.
            var meta = new MetaObject("Output");

            meta.AddElement(nameof(Status), DataType.String);
            meta.AddElement(nameof(ErrorMessage), DataType.String);
            meta.AddElement(nameof(ErrorStack), DataType.String);
            meta.AddElement(nameof(CompletedSuccessfully), DataType.Boolean);
            return meta;
        }
    }
}
