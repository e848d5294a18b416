/*
 * Carries one AI tool call: the function definition, the catalog artifact path of its tool flow,
 * and the host used to resolve both. Initialize must run before anything reads RuntimeInfo. It
 * loads the tool-flow XML, picks or creates a trace session, resolves the artifact's deployment,
 * and wraps these in a Job inside an AiToolFlowRuntimeInfo. The two-argument WriteExecutionTrace
 * then writes trace items under that session through the host's job trace writer.
 * TaskCompletionSource and Completed are settable hooks for whoever awaits or observes the
 * response.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Core.AI.Tools;
using Selmerel.DataContracts;
using Selmerel.DataContracts.AI.MCP;
using Selmerel.DataTransfer.REST;
using Selmerel.Transfer;
using Selmerel.Transfer.AiAgent;
using Selmerel.Transfer.Server;
using Newtonsoft.Json.Linq;

namespace Selmerel.DataTransfer;

public class AiToolCallRequest : IAiToolCallRequest, IRequestBase
{
    private readonly IServerComponentHost _host;

    public AiToolCallRequest(FunctionDefinition functionDefinition, string artifactPath, IServerComponentHost host)
    {
        FunctionDefinition = functionDefinition;
        CatalogArtifactPath = artifactPath;
        _host = host;
    }

    public string CatalogArtifactPath { get; init; }
    public FunctionDefinition FunctionDefinition { get; }
    /// <summary>
    /// Each request gets a fresh Guid by default; CachedAiToolFlowProcess stores it as
    /// FirstRequestId.
    /// </summary>
    public Guid RequestId { get; set; } = Guid.NewGuid();
    public CancellationToken CancellationToken { get; set; } = CancellationToken.None;
    public TaskCompletionSource<AiToolCallResponse> TaskCompletionSource { get; set; }
    public Action Completed { get; set; }
    public string GetParamsKey()
    {
         return string.Empty;
    }

    public RecordObject RequestRecord { get; set; }
    
    public AiToolFlowItemDataInput RequestItemData { get; set; }

    public AiToolFlowRuntimeInfo RuntimeInfo { get; set; }
    
    public long? ParentTraceSessionId { get; set; }

    public TraceWriter ParentTraceWriter { get; set; }
    public void Initialize()
    {
        // Each call builds a new runtime info with a new Job and CancellationTokenSource,
        // replacing any earlier one.
        RuntimeInfo = BuildRuntimeInfo();
    }
    private AiToolFlowRuntimeInfo BuildRuntimeInfo()
    {     
        var xml = new AiToolFlowLoader(_host).LoadToolFlowXml(CatalogArtifactPath);
        // A request with a parent reuses the parent's trace session; otherwise a new session is
        // created through the host proxy, with the artifact path as its document.
        var traceSessionId = ParentTraceSessionId.HasValue ? ParentTraceSessionId.Value : CreateTraceSession(new TraceSession()
                                                                                                         {
                                                                                                             SessionName = null, Description = null,
                                                                                                             CreateDtTm = DateTime.Now, Document = CatalogArtifactPath
                                                                                                         });
        // The catalog artifact's deployment supplies the cluster archive path the job runs from.
        var artifact = _host.ResourceCatalogAi.GetArtifactByArtifactPath(CatalogArtifactPath);
        var deployment = _host.GetDeployment(artifact.DeploymentId);
        
        var newJob = new Job()
        {
            TransferJobType = ServerJobType.AiAgentToolCall,
            JobPriority = JobPriority.Medium,
            CancellationTokenSource = new CancellationTokenSource(),
            TransferObjectXml = xml,
            Host = _host,
            ArchivePath = deployment.ClusterArchiveFilePath
        };

        // With a parent writer attached, the job's trace output goes to the caller's writer.
        if (ParentTraceWriter != null)
            newJob.TraceWriter = ParentTraceWriter;

        return new AiToolFlowRuntimeInfo()
               {
                    CurrentJob = newJob,
                    TraceSessionId = traceSessionId,
                    ToolName = FunctionDefinition.Name
               };

        long CreateTraceSession(TraceSession session)
        {
            return _host.Proxy.CreateNewTraceSession(session);
        }
    }
    
    /// <summary>
    /// This overload needs an explicit severity; it writes through the host's shared job trace
    /// writer, not the parent writer.
    /// </summary>
    public void WriteExecutionTrace(string message,TraceSeverity traceSeverity)
    {
        var traceItem = BuildTraceItem(message, traceSeverity);

        _host.JobTraceWriter.Write(traceItem);
    }

    /// <summary>
    /// Reads RuntimeInfo.TraceSessionId, so Initialize must have run first; the item is stamped
    /// with local time and the tenant name.
    /// </summary>
    private TraceItem BuildTraceItem(string message,TraceSeverity traceSeverity)
    {
        return new TraceItem
               {
                   CreateDtTm = DateTime.Now,
                   Message = message,
                   ServerName = TenantContext.TenantName,
                   TraceSessionId = RuntimeInfo.TraceSessionId,
                   Severity = traceSeverity
               };
    }
}
