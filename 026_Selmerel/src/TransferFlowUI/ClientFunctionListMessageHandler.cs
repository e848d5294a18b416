/*
 * Answers a request for the client's function list. It gathers the executing assembly, plus the
 * assembly that defines the runtime type of the client AI context when one exists, and builds a
 * tool executor over them for the request's client id. It then returns the executor's tool
 * definitions in a response linked to the request.
 */
using Selmerel.Core.AI.MCP;
using Selmerel.DataTransfer;
using Selmerel.Transfer.AiAgent;
using Selmerel.WindowsControlsWPF;
using System.Reflection;

namespace Selmerel.TransferFlowUI;

public class ClientFunctionListMessageHandler :MessageHandlerBase<AiSupportedFunctionListRequest>
{
    public ClientFunctionListMessageHandler(AiClientSession aiClientClientSession) : base(aiClientClientSession)
    {
    }

    public override IAiResponsePacket HandleRequest(IAiRequestPacket request)
    {
        var myType = Selmerel.Core.JaldaLinContext.Client.AiClientContext?.GetType();
        var servicePoviders = new List<Assembly>();
        servicePoviders.Add(Assembly.GetExecutingAssembly());
        if (myType != null)
        {
            var assembly = Assembly.GetAssembly(myType);
            if (assembly != null)
            {
                servicePoviders.Add(assembly);
            }
        }
        var mcpToolExecutor = new McpToolExecuterClient(request.ClientId, servicePoviders.ToArray());
        // HandleRequest is synchronous, so this blocks until initialization finishes, and the tool
        // definitions are read only after that.
        mcpToolExecutor.InitializeAsync().GetAwaiter().GetResult();

        var response = new AiClientFunctionListResponse();
        response.SetAiRequestPacket(request);
        response.Functions = mcpToolExecutor.GetToolDefinitions().ToArray();
        return response;
    }
}
