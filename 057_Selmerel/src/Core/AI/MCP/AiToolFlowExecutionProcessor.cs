/*
 * Runs one AI tool call on a pooled tool flow server process. Process gets a process for the
 * request from the ServerComponentAiToolFlow manager and gives it a fresh runtime context. It
 * copies the input item data of the job's document onto the request and then starts the process.
 * When the request raises Completed, the process goes back to the manager and the shared count of
 * active pipelines goes down by one, matching the increment made just before the start.
 */
using System.Buffers.Text;
using Selmerel.Core;
using Selmerel.DataTransfer;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;
using Selmerel.Transfer.Server;
using Microsoft.Extensions.Logging;
using Selmerel.DataTransfer.REST;
using Selmerel.Localization;

namespace Selmerel.Core.AI.MCP;

public class AiToolFlowExecutionProcessor
{
    private readonly IServerComponentHost _host;
    private readonly ServerComponentAiToolFlow _aiToolFlowManager;

    internal AiToolFlowExecutionProcessor(IServerComponentHost host, ServerComponentAiToolFlow aiToolFlowManager)
    {
        _host = host;
        _aiToolFlowManager = aiToolFlowManager;
    }

    public void Process(AiToolCallRequest request)
    {
        var serverProcess = _aiToolFlowManager.GetOrCreateServerProcess(request);

        serverProcess.Context = new AiToolFlowRuntimeContext(request);

        SetInputItemData(request, serverProcess);

        ProcessAiToolFlowRequest(request, serverProcess);
    }

    private void SetInputItemData(AiToolCallRequest request, AiToolFlowServerProcess serverProcess)
    {
        // The job's document must be an AiToolFlowDocument; any other type makes this cast throw
        // before the process runs.
        var document = (AiToolFlowDocument)serverProcess.Job.LoadDocument();
        request.RequestItemData = document.InputItemData;
    }

    private void ProcessAiToolFlowRequest(AiToolCallRequest request, AiToolFlowServerProcess serverProcess)
    {
        // Hook up completion handler to return pipeline to cache
        request.Completed += () =>
        {
            _aiToolFlowManager.Return(serverProcess, request);

            EndProcessing(request);
        };
        
        _aiToolFlowManager.IncrementPipelineCount();
        
        serverProcess.Process();
    }

    private void EndProcessing(AiToolCallRequest request)
    {
        _aiToolFlowManager.DecrementPipelineCount();
        request.WriteExecutionTrace($"{string.Format(Localizable.Strings.ConccurentPipelinesCount, _aiToolFlowManager.ConcurrentActivePipelines)}");
    }
}
