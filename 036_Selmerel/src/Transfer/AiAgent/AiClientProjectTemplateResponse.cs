/*
 * A response carrying template names and a success status.
 */
namespace Selmerel.Transfer.AiAgent
{
    public class AiClientProjectTemplateResponse: AiResponsePacketBase
    {
        public bool Success { get; set; }
        public string ErrorMessage { get; set; }

        /// <summary>
        /// The array starts empty, so readers get no null unless one is assigned.
        /// </summary>
        public string[] Templates { get; set; } = Array.Empty<string>();

        public override string SerializedAiRequest { get; set; }
    }
}
