/*
 * Keeps one AiChatChannel per client id in a concurrent map and routes each message to the channel
 * matching its ClientId. When no channel matches, SendMessage writes an error trace item instead
 * of throwing.
 */
using System;
using System.Collections.Concurrent;
using Selmerel.Core;

namespace Selmerel.Transfer.AiAgent
{
    public class AiChatChannelManager : IAiChatChannelManager
    {
        private readonly IServerComponentHost _host;

        /// <summary>
        /// Keyed by ClientId; ConcurrentDictionary lets channels be added and looked up from
        /// different threads without extra locking.
        /// </summary>
        private readonly ConcurrentDictionary<Guid, AiChatChannel> _channels = new();
        
        public AiChatChannelManager(IServerComponentHost host)
        {
            _host = host;
        }
        
        public void SendMessage(AiAgentMessage message, TraceWriter traceWriter)
        {
            if (_channels.TryGetValue(message.ClientId, out var channel))
            {
                channel.SendMessage(this, message);
                return;
            }
            
            var errorInfo = new ErrorInfo { Message = "Channel not found for client: " + message.ClientId }; 
            var traceItem = new TraceItem { ErrorInfo = errorInfo, Message = "Channel not found for client: " + message.ClientId, Severity = TraceSeverity.Error }; 
            // traceWriter may be null; in that case an unmatched message leaves no record at all.
            traceWriter?.Write(traceItem);
        }

        public void RemoveInactiveChannels(TraceWriter traceWriter)
        {
        }

        /// <summary>
        /// Indexer assignment means a second channel with the same ClientId replaces the first
        /// rather than failing.
        /// </summary>
        public void AddChannel(AiChatChannel channel) => _channels[channel.ClientId] = channel;
    }
    
    public class AiChatChannel
    {
        public Guid ClientId { get; set; }

        public DateTime Created { get; set; } = DateTime.Now;

        public DateTime LastMessage { get; set; } = DateTime.Now;

        public void SendMessage(AiChatChannelManager manager, AiAgentMessage message)
        {
           LastMessage = DateTime.Now;
            
        }
    }
}
