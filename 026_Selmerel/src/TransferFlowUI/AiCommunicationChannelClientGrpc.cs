/*
 * Adapts the gRPC client from GrpcClient.GetInstance to the channel interface. Outgoing messages
 * and response packets go straight to that client, and the messages and request packets it raises
 * are passed on through this object's own events.
 */
using Selmerel.DataTransfer;
using Selmerel.Transfer.AiAgent;
using Microsoft.Extensions.Logging;

namespace Selmerel.TransferFlowUI;

public class AiCommunicationChannelClientGrpc: IAiCommunicationChannelClient
{
    private readonly GrpcClient _grpcClient;

    public event Action<AiAgentMessage> MessageReceived;

    public event Func<IAiRequestPacket, IAiResponsePacket> RequestPacketReceived;

    public AiCommunicationChannelClientGrpc()
    {
        // The handlers are attached in the constructor, so packets the client raises afterward
        // reach this object's subscribers.
        _grpcClient = GrpcClient.GetInstance();
        _grpcClient.OnMessageReceived += OnMessageReceivedFromChannel;
        _grpcClient.OnRequestPacketReceived += OnRequestPacketReceivedFromChannel;
    }

    public async Task SendMessage(AiAgentMessage aiAgentMessage)
    {
        await _grpcClient.SendNormalMessage(aiAgentMessage);
    }

    public async Task SendClientContext(AiResponsePacket aiResponsePacket)
    {
        await _grpcClient.SendResponseMessage(aiResponsePacket);
    }

    private void OnMessageReceivedFromChannel(AiAgentMessage aiAgentMessage)
    {
        MessageReceived?.Invoke(aiAgentMessage);
    }

    private IAiResponsePacket OnRequestPacketReceivedFromChannel(IAiRequestPacket aiRequestPacket)
    {
        // With no subscriber, ?. yields null, so the client gets a null response rather than an
        // exception.
        return RequestPacketReceived?.Invoke(aiRequestPacket);
    }
}
