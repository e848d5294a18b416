/*
 * A request for the client's supported function list, and the matching response that carries
 * function definitions.
 */
using Selmerel.Core.AI.Tools;
using System.Text.Json.Serialization;

namespace Selmerel.Transfer.AiAgent
{
    public class AiSupportedFunctionListRequest: IAiRequestPacket
    {
        public Guid ClientId { get; set; }
        public Guid RequestId { get; set; }
    }

    public class AiClientFunctionListResponse: AiResponsePacketBase
    {
        /// <summary>
        /// This has no initializer, so it is null until set.
        /// </summary>
        public FunctionDefinition[] Functions { get; set; }
        public override string SerializedAiRequest { get; set; }
    }
}
