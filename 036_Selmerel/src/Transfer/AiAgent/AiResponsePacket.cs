using System.Text.Json;

namespace Selmerel.Transfer.AiAgent
{
    /// <summary>
    /// Carries the originating request as a JSON string so a response can be matched back to its
    /// request.
    /// </summary>
    public abstract class AiResponsePacketBase : IAiResponsePacket
    {
        public T GetAiRequestPacket<T>() where T : IAiRequestPacket
        {
            // Empty or whitespace yields default(T), which is null for reference types.
            if (string.IsNullOrWhiteSpace(SerializedAiRequest))
                return default;

            // T must be the concrete type; deserializing into the interface itself fails with
            // System.Text.Json.
            return JsonSerializer.Deserialize<T>(SerializedAiRequest);
        }

        public void SetAiRequestPacket(IAiRequestPacket aiRequest)
        {
            // Serializes using the runtime type of aiRequest only when it is passed as object;
            // it is cast to object here, so all members of the concrete type are written.
            SerializedAiRequest = JsonSerializer.Serialize((object)aiRequest);
        }

        public abstract string SerializedAiRequest { get; set; }
    }

    public class AiResponsePacket: AiResponsePacketBase
    {
        public override string SerializedAiRequest { get; set; }
        public string Payload { get; set; }
    }
}
