/*
 * Sends and receives AI agent messages, and lets a handler map incoming request packets to
 * responses.
 */
using System;
using System.Reflection.Metadata;
using System.Threading.Tasks;

namespace Selmerel.Transfer.AiAgent
{
    public interface IAiCommunicationChannelClient
    {
        event Action<AiAgentMessage> MessageReceived;
        event Func<IAiRequestPacket, IAiResponsePacket> RequestPacketReceived;
        Task SendMessage(AiAgentMessage message);
        Task SendClientContext(AiResponsePacket aiResponsePacket);
    }
}
