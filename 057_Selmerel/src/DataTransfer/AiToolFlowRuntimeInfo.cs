/*
 * Holds per-call runtime state built by AiToolCallRequest.Initialize: the job, trace session id
 * and tool name.
 */
using Selmerel.Core;
using Selmerel.Transfer.Server;

namespace Selmerel.DataTransfer;

public class AiToolFlowRuntimeInfo
{
    public Job CurrentJob { get; set; }
    public long TraceSessionId { get; set; }
    public string ToolName { get; set; }
}
