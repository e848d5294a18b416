/*
 * The result of a function call batch.
 */
using Selmerel.Core.AI.Tools;

namespace Selmerel.Transfer.AiAgent
{
    public class AiFunctionCallResponse: AiResponsePacketBase
    {
        public bool Success { get; set; }
        public string ErrorMessage { get; set; }
        public Guid ClientId { get; set; }
        public override string SerializedAiRequest { get; set; }
        /// <summary>
        /// Pairs each called function with its response text; the list starts empty.
        /// </summary>
        public List<(FunctionDefinition FunctionCalled, string FunctionResponse)> Responses { get; set; } = new();
    }
}
