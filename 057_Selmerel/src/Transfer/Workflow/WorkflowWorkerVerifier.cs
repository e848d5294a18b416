using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer.Workflow;

class WorkflowWorkerVerifier : WorkflowWorker
{
    public WorkflowWorkerVerifier(WorkflowEngine context) : base(context)
    {
    }
        
    public override bool EngineStarting()
    {
        return VerifyDocument();
    }

    private bool VerifyDocument()
    {
        var document = Engine.DocumentContext.Document;
        var userInfo = Engine.DocumentContext.UserInfo;
        // The document is checked against a new context rather than the engine's own context.
        var documentContext = new FlowDocumentContext(document, Localizable.Strings.WorkflowEngine121)
        {
            UserInfo = userInfo
        };
        var verifier = new WorkflowDocumentVerifier(documentContext)
        {
            Job = Engine.Job,
        };

        verifier.VerifyContext();
        verifier.Verify();

        // The messages are traced only when monitoring info exists, but they are always stored on
        // the engine.
        if (MonitoringInfo != null && verifier.Messages.Count > 0)
        {
            foreach (var message in verifier.Messages.AllMessages)
            {
                Engine.TraceWriter.Write(new TraceItem(message));
            }
        }

        Engine.VerificationMessages = verifier.Messages;

        // Warnings alone do not stop the engine; any error does.
        return verifier.Messages.ErrorCount == 0;
    }

    public override bool TaskStarting(WorkItem item)
    {
        // Results from an earlier attempt are cleared, so the verdict reflects only this check.
        item.VerificationErrors.Clear();
        item.VerificationWarnings.Clear();

        var verifier = new WorkflowDocumentVerifier(item.DocumentContext)
        {
            Job = Engine.Job,
        };

        if (item is WorkItemLoop dataTransformerWorkItem && dataTransformerWorkItem.LoopIterator != null)
        {
            dataTransformerWorkItem.LoopIterator?.Action.Verify(dataTransformerWorkItem.Name, verifier);
        }
        else
        {
            item.Action.Verify(item.Name, verifier);
        }
            
        foreach (var message in verifier.Messages.AllMessages)
        {
            var traceItem = new TraceItem(TraceEvent.Transfer_WorkflowVerificationMessage, message.Message)
            {
                ActionName = item.Name,
                Severity = (message.MessageType == MessageType.Warning) ? TraceSeverity.Warning : TraceSeverity.Error
            };
            Engine.TraceWriter.Write(traceItem);

            // Anything that is not a warning counts as an error and fails the task.
            if (message.MessageType == MessageType.Warning)
            {
                item.VerificationWarnings.Add(message);
            }
            else
            {
                item.VerificationErrors.Add(message);
                item.Status = JobStatus.VerificationError;
                item.ErrorInfo = new ErrorInfo(item.VerificationErrors.MessagesText);
            }
        }

        if (item.VerificationErrors.Count > 0)
        {
            SetItemStatus(item);
        }
        
        return item.VerificationErrors.Count == 0;
    }

    /// <summary>
    /// Creates monitoring info when none exists yet, so TaskStartFailed can still report the error.
    /// </summary>
    private static void SetItemStatus(WorkItem item)
    {
        item.Status = JobStatus.VerificationError;
        item.TaskMonitoringInfo ??= new TaskMonitoringInfo
        {
            Name = item.Name,
            Status = JobStatus.VerificationError
        };
        item.TaskMonitoringInfo.ErrorInfo = new ErrorInfo(item.VerificationErrors.MessagesText);
        // The joined error text is wrapped in the localized message for a failed action check,
        // keyed by the item name.
        item.TaskMonitoringInfo.ErrorInfo.Message =
            string.Format(Localizable.Messages.VerificationFailedForActionP0_P1.Text, item.Name, item.TaskMonitoringInfo.ErrorInfo.Message);
    }
}
