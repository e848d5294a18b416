/*
 * Wraps an AiToolFlowServerProcess for the tool-flow cache and keys it by tool name.
 */
using Selmerel.Transfer;
using Selmerel.Transfer.Server;


namespace Selmerel.DataTransfer;

internal class CachedAiToolFlowProcess : CachedProcessBase
{
    internal CachedAiToolFlowProcess(AiToolFlowServerProcess process, AiToolCallRequest request) : base(process)
    {
        FirstRequestId = request.RequestId;
        // RuntimeInfo must already be set, or this throws NullReferenceException; a null tool name
        // becomes an empty key.
        ToolName = request.RuntimeInfo.ToolName ?? string.Empty;
        ParamsKey = request.GetParamsKey();
    }
    private AiToolFlowServerProcess AiToolProcess => (AiToolFlowServerProcess)PipelineProcess;
    
    public string ToolName { get;}
    
    public override string GetCacheKey()
    {
        // Every cached process for one tool shares this key, so clearing by tool name removes all
        // of them.
        return ToolName;
    }
    
    public override void Reset()
    {
        base.Reset();

        ParamsKey = string.Empty;
    }

    public void SetCancellationToken(AiToolCallRequest request)
    {
        // A reused process gets the current request's token, so cancellation applies to this call
        // rather than to the one that created the process.
        PipelineProcess.SetCancellationToken(request.CancellationToken);
    }
}
