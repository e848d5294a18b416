using Selmerel.Core;
using Selmerel.Transfer.Server;
using Selmerel.Transfer.Server.Interaction;
using System;
using System.Threading;

namespace Selmerel.Transfer.AiAgent;

/// <summary>
/// Per-job state shared by the agent chain; the chain is built from this context in the
/// constructor, so Document must be set before it.
/// </summary>
public class AiProcessContext
{
    public readonly Job Job;
    public readonly IJobMonitoringInfo MonitoringInfo;
    public readonly AiFlowDocument Document;
    internal readonly AiAgentChain Chain;

    public int DepthLevel { get; set; } = 1;

    public AiProcessContext(Job job, IJobMonitoringInfo monitoringInfo, AiFlowDocument document = null)
    {
        Job = job;
        MonitoringInfo = monitoringInfo;
        // With no document given, the job's own document is loaded and cast; a different document
        // type there throws an invalid cast.
        Document = document ?? (AiFlowDocument)job.LoadDocument();

        var chainBuilder = new AiAgentChainBuilder(this);
        // The builder receives this partly constructed context, so only Job, MonitoringInfo and
        // Document are set when it runs.
        Chain = chainBuilder.BuildChain();
        Chain.TraceWriter = job.TraceWriter;
    }

    /// <summary>
    /// Creates a new AI process context for the same job and monitoring info with the given document.
    /// </summary>
    /// <param name="document">The new document to be processed. If null, the document is loaded from the Job.</param>
    public AiProcessContext CreateNew(AiFlowDocument document)
    {
        return new AiProcessContext(Job, MonitoringInfo, document);
    }

    public CancellationTokenSource CancellationTokenSource => Job.CancellationTokenSource;
    public long JobId => Job.Id;
    public Guid ClientId => Job.ClientId;
    public UserInfo UserInfo => Job.UserInfo;


    internal AiAgentNode GetNode(string nodeName) => Chain.Nodes[nodeName];

    public AiTemplate GetMasterPrompt()
    {
        // No master prompt name means no master prompt, and the template loader is never created.
        if (Document.MasterPromptName == null)
        {
            return null;
        }

        var masterPromptLoader = new AiTemplateLoader(Job.Host);
        var masterPrompt = masterPromptLoader.Load(Document.MasterPromptName);

        return masterPrompt;
    }


}
