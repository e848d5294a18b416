/*
 * Connects the client side to LocalCommunicationBridge.Instance. Initialize attaches two handlers
 * to the bridge's server events, the send methods forward to the bridge, and Dispose detaches the
 * handlers. The _isInitialized flag gates sending and turns repeated Initialize or Dispose calls
 * into no-ops.
 */
using Selmerel.Transfer.AiAgent;

namespace Selmerel.TransferFlowUI;

public class AiCommunicationChannelClientLocal : IAiCommunicationChannelClient
{
    private readonly LocalCommunicationBridge _bridge;
    /// <summary>
    /// True between Initialize and Dispose; it stops the handlers being attached twice, which would
    /// run each of them twice per event.
    /// </summary>
    private bool _isInitialized;

    public event Action<AiAgentMessage> MessageReceived;

    public event Func<IAiRequestPacket, IAiResponsePacket> RequestPacketReceived;

    public AiCommunicationChannelClientLocal()
    {
        _bridge = LocalCommunicationBridge.Instance;
        // Because Initialize runs here, the send methods throw InvalidOperationException only
        // after Dispose and before any new call to Initialize.
        Initialize();
    }

    public void Initialize()
    {
        if (_isInitialized)
            return;

        _bridge.ServerMessageToClient += OnServerMessageReceived;
        _bridge.ServerRequestToClient += OnServerRequestReceived;
        _isInitialized = true;
    }

    public async Task SendMessage(AiAgentMessage message)
    {
        if (!_isInitialized)
            throw new InvalidOperationException("Client communication channel must be initialized before sending messages");

        await _bridge.SendMessageToServer(message);
    }

    public async Task SendClientContext(AiResponsePacket aiResponsePacket)
    {
        if (!_isInitialized)
            throw new InvalidOperationException("Client communication channel must be initialized before sending context");

        await _bridge.SendResponseToServer(aiResponsePacket);
    }

    private void OnServerMessageReceived(AiAgentMessage message)
    {
        MessageReceived?.Invoke(message);
    }

    private IAiResponsePacket OnServerRequestReceived(IAiRequestPacket request)
    {
        // Unlike the gRPC channel, a missing handler or a null result from one throws instead of
        // returning null to the bridge.
        return RequestPacketReceived?.Invoke(request)
            ?? throw new InvalidOperationException("No handler registered for server requests");
    }

    public void Dispose()
    {
        if (_isInitialized)
        {
            _bridge.ServerMessageToClient -= OnServerMessageReceived;
            _bridge.ServerRequestToClient -= OnServerRequestReceived;
            _isInitialized = false;
        }
    }
}
