/*
 * A client session that routes request packets to a fixed list of message handlers. It forwards
 * client-targeted messages to the chat client and sends outgoing messages through the
 * communication channel. It also runs batches of function calls locally with a tool executor built
 * over this assembly.
 */
using Selmerel.DataTransfer;
using Selmerel.Transfer.AiAgent;
using Selmerel.WindowsControlsWPF;
using System.Reflection;

namespace Selmerel.TransferFlowUI;

public class GeneralAiClientSession :AiClientSession
{
    private List<IGrpcMessageHandler> _handlers;
    public GeneralAiClientSession(IAiClient client, long sessionId, string description) : base(client, sessionId, description)
    {
        // Order matters: ProcessRequestPacket takes the first handler whose CanHandle accepts the
        // request, so an earlier handler that accepts broadly would shadow later ones.
        _handlers = new List<IGrpcMessageHandler>
        {
            new ControlMessageHandler(this),
            new FunctionBatchMessageHandler(this),
            new ClientFunctionListMessageHandler(this),
            new FlowMonitoringHandler(this),
            new ClientProjectTemplateHandler(this)
        };
    }

    public override async Task ProcessMessage(AiAgentMessage message)
    {
        // Messages for any other target are dropped.
        if (message.Target == MessageTarget.Client)
        {
            await _client.ChatClient.ProcessMessageFromServer(message);
        }
    }

    public override async Task<AiFunctionCallResponse> ProcessFunctionCallPacket(AiFunctionCallBatchRequest functionCallBatchRequest)
    {
        var serviceProviders = Assembly.GetExecutingAssembly();
        // Only this assembly supplies tools here, unlike the function list handler, which may also
        // add the client context's assembly.
        var executer = new McpToolExecuterClient(functionCallBatchRequest.ClientId, [serviceProviders]);
        await executer.InitializeAsync();
        var results = new List<(Selmerel.Core.AI.Tools.FunctionDefinition function, string result)>();
        // Calls run one at a time in request order, and each result is paired with its definition;
        // an exception from one call ends the whole batch with no response.
        foreach (var f in functionCallBatchRequest.Functions)
        {
            results.Add((f, await executer.Execute(f, "start")));
        }
        var response = new AiFunctionCallResponse
        {
            ClientId = functionCallBatchRequest.ClientId,
            Responses = results
        };
        response.SetAiRequestPacket(functionCallBatchRequest);
        return response;
    }
    public override async Task SendMessage(AiAgentMessage message)
    {
        await _client.CommunicationChannelClient.SendMessage(message);
    }

    public override IAiResponsePacket ProcessRequestPacket(IAiRequestPacket request)
    {
        // First throws when no handler accepts the request.
        var handler = _handlers.First(h => h.CanHandle(request));
        return handler.HandleRequest(request);
    }
}
