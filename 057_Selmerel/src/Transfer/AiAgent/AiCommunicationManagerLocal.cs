/*
 * In-process counterpart of the bus-based manager: messages and requests go through a
 * CommunicationChannelLocal, and client-to-server messages arrive from the shared
 * LocalCommunicationBridge. Initialize must run first. It subscribes the channel's MessageReceived
 * to saving and the bridge's ClientMessageToServer to this class's MessageReceived event, and
 * several send and request methods throw InvalidOperationException if called before it. Outgoing
 * non-UI messages follow the same save rules as the bus version, assembling streamed text in
 * _streamingMessages until End. Request methods pass the request to SendRequestToClient and return
 * its result as the matching response type, except the monitoring update, which discards it.
 * Dispose detaches both handlers and disposes the channel.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.DataContracts.Chat;
using Selmerel.DataContracts.Interfaces;
using Selmerel.Transfer;
using Selmerel.TransferFlowUI;
using Selmerel.Transfer.Server.Chat;
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;
using Selmerel.Transfer.AiAgent.Server;

namespace Selmerel.Transfer.AiAgent;

/// <summary>
/// Local implementation of AI communication manager that uses the CommunicationChannelLocal
/// to provide local communication within the application process
/// </summary>
public class AiCommunicationManagerLocal : IAiCommunicationManager
{
    /// <summary>
    /// Owned by this instance: created in the constructor and disposed in Dispose.
    /// </summary>
    private readonly CommunicationChannelLocal _communicationChannel;
    /// <summary>
    /// Shared instance, so handlers attached to it must be detached in Dispose or they stay on the
    /// bridge.
    /// </summary>
    private readonly LocalCommunicationBridge _bridge;
    /// <summary>
    /// Set by Initialize and cleared by Dispose; it keeps handlers from being attached twice.
    /// </summary>
    private bool _isInitialized;
    private readonly ConcurrentDictionary<Guid, AiAgentMessage> _streamingMessages = new();

    public AiCommunicationManagerLocal()
    {
        _communicationChannel = new CommunicationChannelLocal();
        _bridge = LocalCommunicationBridge.Instance;
    }

    public void Initialize()
    {
        // Repeat calls return early, so handlers are attached once per Initialize and Dispose
        // cycle.
        if (_isInitialized)
            return;

        _communicationChannel.Initialize();
        _communicationChannel.MessageReceived += OnChannelMessageReceived;
        _bridge.ClientMessageToServer += OnClientMessageToServer;
        _isInitialized = true;
    }

    /// <summary>
    /// Passes the message straight to the channel without HandleMessageSave, so tool responses are
    /// not stored by this method.
    /// </summary>
    public async Task AddToolResponseMessage(AiAgentMessage message)
    {
        if (!_isInitialized)
            throw new InvalidOperationException("Communication manager must be initialized before sending messages");

        
       await _communicationChannel.SendMessageAsync(message);
    }

    public async Task SendMessage(AiAgentMessage aiAgentMessage, CancellationToken cancellationToken = default)
    {
        if (!_isInitialized)
            throw new InvalidOperationException("Communication manager must be initialized before sending messages");

        // Save message to database
        if (aiAgentMessage.MessageType != AiMessageType.Ui)
        {
            await HandleMessageSave(aiAgentMessage);
        }

        // The save completes before the send, and the cancellation token reaches only the channel,
        // not the save.
        await _communicationChannel.SendMessageAsync(aiAgentMessage, cancellationToken);
    }

    public async Task<AiResponsePacket> RequestClientContext(AiRequestPacket aiRequestPacket)
    {
        if (!_isInitialized)
            throw new InvalidOperationException("Communication manager must be initialized before making requests");

        try
        {
            // send request to client
            var response = _communicationChannel.SendRequestToClient(aiRequestPacket);
            // The as-cast yields null, without throwing, when the channel returns another type.
            return response as AiResponsePacket;
        }
        catch (Exception ex)
        {
            throw;
            
        }
    }

    public async Task RenderGraph(AiAgentGraph aiAgentGraph, DashboardItemMetadata dashboardItem)
    {
        // For local implementation, we don't need to relay graph rendering
        // This should be handled by the client directly
        throw new NotImplementedException("Graph rendering is not implemented in local mode. This should be handled by the client directly.");
    }

    public async Task RenderReports(AiAgentReport aiAgentReport, DashboardItemMetadata dashboardItem)
    {
        // For local implementation, we don't need to relay report rendering
        // This should be handled by the client directly
        throw new NotImplementedException("Report rendering is not implemented in local mode. This should be handled by the client directly.");
    }

    public async Task<AiFunctionCallResponse> SendFunctionCallRequest(AiFunctionCallBatchRequest aiFunctionCallBatchRequest)
    {
        // Task.FromResult wraps a value that is already computed, so the channel call has finished
        // before this await. The direct cast throws InvalidCastException if the reply is a
        // non-null object of another type.
        var response = await Task.FromResult(_communicationChannel.SendRequestToClient(aiFunctionCallBatchRequest));
        return (AiFunctionCallResponse)response;
    }

    public async Task<AiClientProjectTemplateResponse> SendClientProjectTemplateRequest(AiClientProjectTemplateRequest aiClientProjectTemplateRequest)
    {
        if (!_isInitialized)
            throw new InvalidOperationException("Communication manager must be initialized before making requests");

        try
        {
            var response = _communicationChannel.SendRequestToClient(aiClientProjectTemplateRequest);
            // Same null-on-mismatch cast as RequestClientContext.
            return response as AiClientProjectTemplateResponse;
        }
        catch (Exception ex)
        {
            throw;
        }
    }

    public async Task SendMonitoringUpdateRequest(AiFlowMonitoringUpdateRequest aiMonitoringRequest)
    {
        // The channel's reply is discarded, and the task completes once the call returns.
        _communicationChannel.SendRequestToClient(aiMonitoringRequest);
    }

    public async Task<AiClientFunctionListResponse> SendFunctionListRequest(AiSupportedFunctionListRequest aiSupportedFunctionListRequest)
    {
        var response = await Task.FromResult(_communicationChannel.SendRequestToClient(aiSupportedFunctionListRequest));
        // Direct cast, as in SendFunctionCallRequest, so a reply of another type throws.
        return (AiClientFunctionListResponse)response;
    }

    /// <summary>
    /// Forwards bridge messages to MessageReceived subscribers and awaits them; when there are no
    /// subscribers the message is dropped.
    /// </summary>
    private async Task OnClientMessageToServer(AiAgentMessage message)
    {
        if(MessageReceived != null)
        {
            await MessageReceived(message);
        }
        
    }

    /// <summary>
    /// Channel messages of other types are ignored. An AiAgentMessage has its UserId overwritten
    /// with the operating-system account name before a background save that is not awaited, so
    /// failures appear only as server events.
    /// </summary>
    private void OnChannelMessageReceived(object message)
    {
        if (message is AiAgentMessage aiMessage)
        {
            aiMessage.UserId = Environment.UserName;
            _ = Task.Run(async () => {
                try
                {
                    await SaveMessage(aiMessage);
                }
                catch (Exception ex)
                {
                    RaiseServerEvent($"Failed to save user message: {ex.Message}", ServerEventSeverity.Error);
                }
            });
        }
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
            var copy = new AiAgentMessage(aiAgentMessage);
            // Later Streaming and End messages append to this copy, not to the caller's object.
            _streamingMessages[aiAgentMessage.MessageId] = copy; // Store the initial copy for delta saves.
        }
        else if (aiAgentMessage.StreamingState is MessageStreamingState.Streaming or MessageStreamingState.End)
        {
            // A Streaming or End with no earlier Start is ignored for storage.
            if (_streamingMessages.TryGetValue(aiAgentMessage.MessageId, out var savedMessage))
            {
                savedMessage.Message += aiAgentMessage.Message;
                if (aiAgentMessage.StreamingState == MessageStreamingState.End)
                {
                    await SaveMessage(savedMessage);
                    // The entry is removed after the save, so a later Streaming or End for this id
                    // is ignored.
                    _streamingMessages.TryRemove(aiAgentMessage.MessageId, out _);
                }
            }
        }
    }

    /// <summary>
    /// Same steps as the bus manager's SaveMessage: chat lookup by session and user, an empty-text
    /// check after the lookup, then a save under the chat Id.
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
    /// Acts only after Initialize: it detaches both handlers, disposes the channel and clears the
    /// flag, so a second Dispose does nothing.
    /// </summary>
    public void Dispose()
    {
        if (_isInitialized)
        {
            _communicationChannel.MessageReceived -= OnChannelMessageReceived;
            _bridge.ClientMessageToServer -= OnClientMessageToServer;

            _communicationChannel.Dispose();
            _isInitialized = false;
        }
    }


    /// <summary>
    /// Unlike the bus manager, the timestamped event always goes to the tenant's server instance;
    /// there is no cloud branch.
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

        var serverInstance = JaldaLinContext.GetInstance(TenantContext.TenantName);
        serverInstance?.RaiseServerEvent(serverEvent);
    }

    public event Func<AiAgentMessage, Task> MessageReceived;
}
