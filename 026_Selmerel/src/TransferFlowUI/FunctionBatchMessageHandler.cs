/*
 * Handles function call batch requests by handing them to the session's function call processing;
 * HandleRequest is synchronous, so it blocks until the response is ready.
 */
using Selmerel.DataTransfer;
using Selmerel.Transfer.AiAgent;

namespace Selmerel.TransferFlowUI;

public class FunctionBatchMessageHandler:MessageHandlerBase<AiFunctionCallBatchRequest>
{
    public FunctionBatchMessageHandler(AiClientSession aiClientClientSession) : base(aiClientClientSession)
    {
    }

    public override IAiResponsePacket HandleRequest(IAiRequestPacket request)
    {
        return ClientSession.ProcessFunctionCallPacket((AiFunctionCallBatchRequest)request).GetAwaiter().GetResult();
    }
}
