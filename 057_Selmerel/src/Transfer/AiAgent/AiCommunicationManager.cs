/*
 * Relays AI agent traffic over a MassTransit bus. Each outgoing call wraps its payload in a relay
 * message stamped with the tenant name, auth token and user from TenantContext, then publishes it
 * or, for request-reply calls, sends it through a request client. Outgoing non-UI messages first
 * go through HandleMessageSave, which saves unstreamed messages directly and assembles streamed
 * ones in _streamingMessages from Start to End before saving. Function-call batches are matched by
 * RequestId: SendFunctionCallRequest registers a TaskCompletionSource in
 * _pendingFunctionCallRequests and waits until HandleFunctionCallResponse completes it. Incoming
 * messages are saved on a background task and passed to MessageReceived subscribers, and save
 * outcomes and failures are reported through RaiseServerEvent rather than thrown.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.DataContracts.Chat;
using Selmerel.DataContracts.Interfaces;
using Selmerel.Transfer.Server.Chat;
using System.Collections.Concurrent;
using Selmerel.DataContracts.Events;
using MassTransit;

namespace Selmerel.Transfer.AiAgent;

public class AiCommunicationManager : IAiCommunicationManager
{
    /// <summary>
    /// Keyed by MessageId; holds the message being assembled from Start through Streaming until End,
    /// when it is saved and removed.
    /// </summary>
    private readonly ConcurrentDictionary<Guid, AiAgentMessage> _streamingMessages = new();
    /// <summary>
    /// Keyed by the batch RequestId; each value is the completion source that a waiting
    /// SendFunctionCallRequest awaits, and only HandleFunctionCallResponse removes entries.
    /// </summary>
    private readonly ConcurrentDictionary<Guid, TaskCompletionSource<AiFunctionCallResponse>> _pendingFunctionCallRequests = new();
    public AiCommunicationManager()
    {
    }

    /// <summary>
    /// Unlike SendMessage, this skips HandleMessageSave, so tool responses are not stored here;
    /// only the ToolResponse action sets the relay message apart.
    /// </summary>
    public async Task AddToolResponseMessage(AiAgentMessage message)
    {
       var msg = new AiAgentRelayMessage
       {
           Message = message,
           Action = AiMessageRelayType.ToolResponse,
           TenantName = TenantContext.TenantName,
           AuthToken = TenantContext.AuthToken,
           User = TenantContext.User
       };
       await SendMessage(msg);
    }

    public async Task SendMessage(AiAgentMessage message, CancellationToken cancellationToken = default)
    {
        // UI messages are relayed but not stored; every other type goes through HandleMessageSave
        // first, so the save finishes before the publish.
        if (message.MessageType != AiMessageType.Ui)
        {
            await HandleMessageSave(message);
        }

        var msg = new AiAgentRelayMessage
        {
            Message = message,
            Action = AiMessageRelayType.SendMessage,
            TenantName = TenantContext.TenantName,
            AuthToken = TenantContext.AuthToken,
            User = TenantContext.User
        };
       await SendMessage(msg);
    }

    /// <summary>
    /// Single publish point shared by AddToolResponseMessage and SendMessage.
    /// </summary>
    private static async Task SendMessage(AiAgentRelayMessage msg)
    {
        await JaldaLinContext.MassTransitBus.Publish(msg);
    }

    /// <summary>
    /// Published with no reply expected; the graph travels together with its target dashboard item
    /// and the tenant identity.
    /// </summary>
    public async Task RenderGraph(AiAgentGraph aiAgentGraph, DashboardItemMetadata dashboardItem)
    {
        await JaldaLinContext.MassTransitBus.Publish(new AiAgentGraphRelayMessage
        {
            DashboardItem = dashboardItem,
            Graph = aiAgentGraph,
            TenantName = TenantContext.TenantName,
            AuthToken = TenantContext.AuthToken,
            User = TenantContext.User
        });
    }

    /// <summary>
    /// Same pattern as RenderGraph, carrying a report instead of a graph.
    /// </summary>
    public async Task RenderReports(AiAgentReport aiAgentReport, DashboardItemMetadata dashboardItem)
    {
        await JaldaLinContext.MassTransitBus.Publish(new AiAgentReportRelayMessage
        {
            DashboardItem = dashboardItem,
            Report = aiAgentReport,
            TenantName = TenantContext.TenantName,
            AuthToken = TenantContext.AuthToken,
            User = TenantContext.User
        });
    }

    /// <summary>
    /// Request-reply over the bus: GetResponse returns a task, and reading its Result waits for the
    /// reply, whose Message is the packet returned.
    /// </summary>
    public async Task<AiResponsePacket> RequestClientContext(AiRequestPacket aiRequestPacket)
    {
        var client = JaldaLinContext.MassTransitBus.CreateRequestClient<AiRequestRequestPacketRelayMessage>();
        var response = client.GetResponse<AiResponsePacket>(new AiRequestRequestPacketRelayMessage()
        {
            Packet = aiRequestPacket,
            TenantName = TenantContext.TenantName,
            AuthToken = TenantContext.AuthToken,
            User = TenantContext.User
        });
        return response?.Result?.Message;
    }

    public async Task<AiFunctionCallResponse> SendFunctionCallRequest(AiFunctionCallBatchRequest aiFunctionCallBatchRequest)
    {
        // Registered before publishing, so a reply that arrives quickly still finds its entry; if
        // registration came after the publish, TryRemove could miss it.
        var tcs = new TaskCompletionSource<AiFunctionCallResponse>();

        var messageId = aiFunctionCallBatchRequest.RequestId;
        // A second request with the same RequestId replaces the earlier waiter in the dictionary.
        _pendingFunctionCallRequests[messageId] = tcs;

        await JaldaLinContext.MassTransitBus.Publish(
            new AiFunctionCallBatchRequestRelayMessage()
            {
                Request = aiFunctionCallBatchRequest,
                TenantName = TenantContext.TenantName,
                AuthToken = TenantContext.AuthToken,
                User = TenantContext.User
            });
        // Completes only when HandleFunctionCallResponse sets the result for this RequestId.
        var result = await tcs.Task;
        return result;
    }

    /// <summary>
    /// Matches a reply to its waiter by the RequestId of the request packet embedded in the
    /// response. A reply with no embedded request, or one whose id has no pending entry (already
    /// answered or unknown), changes nothing. Because TryRemove deletes the entry, a duplicate
    /// reply finds nothing.
    /// </summary>
    public void HandleFunctionCallResponse(AiFunctionCallResponse response)
    {
        var request = response.GetAiRequestPacket<AiFunctionCallBatchRequest>();
        if (request != null)
        {
            var messageId = request.RequestId;
            if (_pendingFunctionCallRequests.TryRemove(request.RequestId, out var tcs))
            {
                // TrySetResult leaves a source that is already completed unchanged, without
                // throwing.
                tcs.TrySetResult(response);
            }
        }
    }

    /// <summary>
    /// Same request-reply pattern as RequestClientContext, for project template requests.
    /// </summary>
    public async Task<AiClientProjectTemplateResponse> SendClientProjectTemplateRequest(AiClientProjectTemplateRequest clientProjectTemplateRequest)
    {
        var client = JaldaLinContext.MassTransitBus.CreateRequestClient<AiClientProjectTemplateRequestRelayMessage>();
        var response = client.GetResponse<AiClientProjectTemplateResponse>(new AiClientProjectTemplateRequestRelayMessage
        {
            Request = clientProjectTemplateRequest,
            TenantName = TenantContext.TenantName,
            AuthToken = TenantContext.AuthToken,
            User = TenantContext.User
        });
        return response?.Result?.Message;

    }

    /// <summary>
    /// Published with no reply expected.
    /// </summary>
    public async Task SendMonitoringUpdateRequest(AiFlowMonitoringUpdateRequest aiMonitoringRequest)
    {
        await JaldaLinContext.MassTransitBus.Publish(new AiFlowMonitoringUpdateRelayMessage
        {
            Request = aiMonitoringRequest,
            TenantName = TenantContext.TenantName,
            AuthToken = TenantContext.AuthToken,
            User = TenantContext.User
        });
    }

    /// <summary>
    /// Same request-reply pattern as RequestClientContext, returning the client's supported
    /// function list.
    /// </summary>
    public async Task<AiClientFunctionListResponse> SendFunctionListRequest(AiSupportedFunctionListRequest aiSupportedFunctionListRequest)
    {
        var client = JaldaLinContext.MassTransitBus.CreateRequestClient<AiSupportedFunctionListRelayMessage>();
        var response = client.GetResponse<AiClientFunctionListResponse>(new AiSupportedFunctionListRelayMessage()
        {
            Request = aiSupportedFunctionListRequest,
            TenantName = TenantContext.TenantName,
            AuthToken = TenantContext.AuthToken,
            User = TenantContext.User
        });

        return response?.Result?.Message;
    }

    /// <summary>
    /// Nothing to set up here; each call reaches the bus through JaldaLinContext.
    /// </summary>
    public void Initialize()
    {
    }
    
    public event Func<AiAgentMessage, Task> MessageReceived;

    /// <summary>
    /// The save runs on a background task that is not awaited, so subscribers get the message at
    /// once and a save failure only shows up as a server event. Incoming messages skip
    /// HandleMessageSave and are saved whole, whatever their type or streaming state.
    /// </summary>
    public void RaiseMessageEvent(AiAgentMessage message)
    {
        _ = Task.Run(async () => {
            try
            {
                await SaveMessage(message);
            }
            catch (Exception ex)
            {
                RaiseServerEvent($"Failed to save user message: {ex.Message}", ServerEventSeverity.Error);
            }
        });

       // Handlers are invoked, but the task they return is not awaited here.
       MessageReceived?.Invoke(message);
    }

    /// <summary>
    /// Handles the storage of a message in the chat history.
    /// <para>
    /// - STARTED: Creates a new entry in the `_streamingMessages` dictionary to begin assembling the full message.  
    /// - DELTA: Appends incoming message content to the stored message in `_streamingMessages`.  
    /// - DONE: Finalizes the message by saving the completed version to chat history and removes it from `_streamingMessages`.  
    /// - None-state messages bypass `_streamingMessages` and are directly saved to chat history when the state is None.  
    /// </para>
    /// </summary>
    private async Task HandleMessageSave(AiAgentMessage aiAgentMessage)
    {
        if (aiAgentMessage.MessageType == AiMessageType.Status)
        {
            // No need to store the status messages
            return;
        }

        if (aiAgentMessage.StreamingState == MessageStreamingState.None)
        {
            await SaveMessage(aiAgentMessage);
        }
        else if (aiAgentMessage.StreamingState == MessageStreamingState.Start)
        {
            // The copy takes the appended text, so the caller's object is left unchanged; a
            // repeated Start for the same id replaces the partial text.
            var copy = new AiAgentMessage(aiAgentMessage);
            _streamingMessages[aiAgentMessage.MessageId] = copy;
        }
        else if (aiAgentMessage.StreamingState is MessageStreamingState.Streaming or MessageStreamingState.End)
        {
            // A Streaming or End with no earlier Start is ignored for storage, and in that case
            // nothing is saved.
            if (_streamingMessages.TryGetValue(aiAgentMessage.MessageId, out var savedMessage))
            {
                // The End message's own text is appended before saving. For example, Start "He",
                // Streaming "ll" and End "o" save "Hello".
                savedMessage.Message += aiAgentMessage.Message;
                if (aiAgentMessage.StreamingState == MessageStreamingState.End)
                {
                    await SaveMessage(savedMessage);
                    // The entry is removed after the save completes; a later Streaming or End for
                    // the same id then finds no entry and is ignored.
                    _streamingMessages.TryRemove(aiAgentMessage.MessageId, out _);
                }
            }
        }
    }

    /// <summary>
    /// Gets or creates the chat for the message's session and user, then saves the message under
    /// that chat's Id. The chat lookup runs even when the text is empty or whitespace; in that case
    /// nothing is saved and an Info event is raised. A lookup that is not AOk or has no result
    /// returns without any event.
    /// </summary>
    private async Task SaveMessage(AiAgentMessage aiAgentMessage)
    {
        var chatService = new ChatService(JaldaLinContext.GetInstance(TenantContext.TenantName));
        try
        {
            var response = await chatService.GetOrCreateChatBySessionIdAsync(aiAgentMessage.SessionId, aiAgentMessage.UserId, aiAgentMessage.IsDeployedAgent);
            if (string.IsNullOrWhiteSpace(aiAgentMessage.Message))
            {
                RaiseServerEvent("Message content is missing.", ServerEventSeverity.Info);
                return;
            }

            if (response.HttpCode == HttpResponseCode.AOk && response.Result is not null)
            {
                try
                {
                    var responseMessage = await chatService.SaveNewMessage(aiAgentMessage, response.Result.Id);
                    if (responseMessage.HttpCode == HttpResponseCode.AOk && responseMessage.Result is not null)
                    {
                        { RaiseServerEvent("Successfully saved message in the database.", ServerEventSeverity.Info); }
                    }
                }
                catch (Exception ex)
                {
                    RaiseServerEvent($"Failed to save message: {ex.Message}", ServerEventSeverity.Error);
                }
            }
        }
        catch (Exception ex)
        {
            RaiseServerEvent($"Failed to save message: {ex.Message}", ServerEventSeverity.Error);
        }
    }

    /// <summary>
    /// Prefixes the text with the local time in yyyy-MM-dd HH:mm:ss form and a " : " separator.
    /// </summary>
    private void RaiseServerEvent(string message, ServerEventSeverity severity = ServerEventSeverity.Info)
    {
        var currentDateTime = DateTime.Now;
        var dateTimeString = currentDateTime.ToString("yyyy-MM-dd HH:mm:ss");

        message = dateTimeString + " : " + message;
        var serverEvent = new ServerEvent
        {
            Message = message,
            Severity = severity
        };
        
        // In cloud deployments only the text goes to the event manager as a DebugLogEvent and to
        // the console, so the severity is dropped. Otherwise the event goes to the tenant's server
        // instance, and nothing is raised when no instance is found.
        if (JaldaLinContext.IsCloudDeployment)
        {
            // HACK: This is needed to print logs to console on the redis. 
            JaldaLinContext.EventManager.RaiseEvent(new DebugLogEvent(serverEvent.Message));
            Console.WriteLine(message);
        }
        else
        {
            var serverInstance = JaldaLinContext.GetInstance(TenantContext.TenantName);
            serverInstance?.RaiseServerEvent(serverEvent);
        }
    }
}
