/*
 * Request packets carry request and client Guids, while response packets keep the originating
 * request as a serialized string that is set from a packet and read back as a typed packet.
 */
using System;
using System.Reflection.Metadata;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;

namespace Selmerel.Transfer.AiAgent
{
    public interface IAiRequestPacket
    {
        Guid RequestId { get; }
        Guid ClientId { get; }
    }

    public interface IAiResponsePacket
    {
        string? SerializedAiRequest { get; set; }
        public T? GetAiRequestPacket<T>() where T : IAiRequestPacket;
        void SetAiRequestPacket(IAiRequestPacket aiRequest);
    }
}
