/*
 * Keeps chat channels added through AddChannel and sends each message through SendMessage along
 * with a TraceWriter.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.AiAgent
{
    public interface IAiChatChannelManager
    {
        void SendMessage(AiAgentMessage message, TraceWriter traceWriter);
        void AddChannel(AiChatChannel channel);
    }
}
