/*
 * Base for builders that turn a job or a flow document into a flow chain. Build first verifies the
 * job if one is set, then loads the document when none was given. It then creates a fresh document
 * context and hands off to the subclass's BuildChain. A builder made from a document has no job or
 * monitoring info, and LoadDocument then returns early because the document is already set.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Scheduler;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer.Server;

internal abstract class FlowChainBuilderBase
{
    private readonly IJobMonitoringInfo MonitoringInfo;

    protected FlowChainBuilderBase(Job job, IJobMonitoringInfo monitoringInfo)
    {
        Job            = job;
        MonitoringInfo = monitoringInfo;
    }

    protected FlowChainBuilderBase(FlowDocument document)
    {
        Document = document;
    }

    public FlowDocumentContext DocumentContext { get; set; }
    public FlowDocument        Document        { get; set; }
    protected Job        Job             { get; set; }

    public IFlowChain Build(bool forVerification = false)
    {
        if (Job != null)
        {
            ValidateJob(Job);
        }

        if (Document == null)
        {
            LoadDocument();
        }
        
        // Replaced on every Build call. UserInfo stays null when there is no job.
        DocumentContext = new(Document, "FlowChainBuilderBase:32", Job, null) { UserInfo = Job?.UserInfo };
        
        return BuildChain(forVerification);
    }

    private void ValidateJob(Job job)
    {
        var context = new VerificationContext();
        job.Verify(context);

        // Any verification message stops the job from starting, and only the first message appears
        // in the exception text.
        if (context.Messages.Count > 0)
        {
            throw new SchedulerException(
                string.Format(Localizable.Messages.JobP0HasErrorsAndWasNotStartedByTheServer_P1.Text,
                              job.Title, 
                              context.Messages[0].Message));
        }
    }

    protected abstract IFlowChain BuildChain(bool forVerification = false, bool checkCircularDependency = true);

    public void LoadDocument()
    {
        if (Document != null)
        {
            return;
        }

        if (Job.TransferObject != null)
        {
            // A transfer object attached to the job is used as is, skipping the archive assignment
            // and the document processors.
            Document = (FlowDocument) Job.TransferObject;
        }
        else
        {
            Document = Job.LoadDocument();
            Document.SharedResourcePaths.ForEach(item =>
                                                 {
                                                     // Each shared resource path takes the loaded
                                                     // document's archive before the processors run.
                                                     item.Archive = Document.Archive;
                                                 });

            Document = FlowDocumentProcessors.Instance.Process(Document, DocumentEvents.Running, Job, MonitoringInfo);
        }

        // Runs for both the transfer object and the loaded document.
        Document.PathsToServer(Job.Host);
    }
}
