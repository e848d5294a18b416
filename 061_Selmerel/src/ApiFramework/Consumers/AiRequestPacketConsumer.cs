/*
 * Request-response consumer that forwards the relayed packet to the service manager's
 * RequestClientContext and replies to the sender with the context it returns.
 */
using System;
using System.Threading.Tasks;
using MassTransit;
using Selmerel.DataContracts;
using Selmerel.DataContracts.Interfaces;
using Selmerel.Transfer.AiAgent;

namespace Selmerel.ApiFramework.Consumers
{
    public class AiRequestPacketConsumer : IConsumer<AiRequestRequestPacketRelayMessage>
    {
        public AiRequestPacketConsumer(IAiServiceManager aiCommunicationManager)
        {
            _aiCommunicationManager = aiCommunicationManager;
        }

        public async Task Consume(ConsumeContext<AiRequestRequestPacketRelayMessage> context)
        {
            var request = context.Message.Packet;
            var response = await _aiCommunicationManager.RequestClientContext(request);
            // No reply is sent if RequestClientContext throws.
            await context.RespondAsync(response);
        }

        private IAiServiceManager _aiCommunicationManager;
    }
}
