using Selmerel.DataContracts.Chat;
using Selmerel.Transfer.AiAgent;

namespace Selmerel.DataContracts.Interfaces;

/// <summary>
/// Represents the communication channel types used for the AI manager to
/// send responses back to the right client
/// </summary>
public enum CommunicationChannelType
{
    /// <summary>
    /// Decides which channel a response is routed back through.
    /// </summary>
    Grpc,
    WebChat,
    Bot,
    Local,
}

/// <summary>
/// The main component of the AI infrastructure that manages and routes
/// communication between clients and the AI server. It acts as the central
/// hub for all inbound and outbound messages, event dispatching, and
/// channel management.
/// </summary>
public interface IAiCommunicationManager
{
    /// <summary>
    /// Raised for each inbound message; handlers are async.
    /// </summary>
    event Func<AiAgentMessage, Task> MessageReceived;

    /// <summary>
    /// Adds a tool response message
    /// </summary>
    /// <param name="message">The tool response message</param>
    /// <returns>A task that represents the asynchronous operation</returns>
    Task AddToolResponseMessage(AiAgentMessage message);

    Task SendMessage(AiAgentMessage aiAgentMessage, CancellationToken cancellationToken = default);
    /// <summary>
    /// Asks the client for its context and waits for the reply.
    /// </summary>
    Task<AiResponsePacket> RequestClientContext(AiRequestPacket aiRequestPacket);
    Task RenderGraph(AiAgentGraph aiAgentGraph, DashboardItemMetadata dashboardItem);
    Task RenderReports(AiAgentReport aiAgentReport, DashboardItemMetadata dashboardItem);
    /// <summary>
    /// Sends a batch of function calls to the client and returns a single response for the batch.
    /// </summary>
    Task<AiFunctionCallResponse> SendFunctionCallRequest(AiFunctionCallBatchRequest aiFunctionCallBatchRequest);
    Task<AiClientProjectTemplateResponse> SendClientProjectTemplateRequest(AiClientProjectTemplateRequest aiClientProjectTemplateRequest);
    Task SendMonitoringUpdateRequest(AiFlowMonitoringUpdateRequest aiMonitoringRequest);
    Task<AiClientFunctionListResponse> SendFunctionListRequest(AiSupportedFunctionListRequest aiSupportedFunctionListRequest);
    void Initialize();
}
