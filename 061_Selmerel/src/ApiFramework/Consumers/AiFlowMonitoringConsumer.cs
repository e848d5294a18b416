/*
 * Passes a relayed flow monitoring update request to the service manager and awaits it. Consume
 * therefore finishes only after the update call does. No reply is sent.
 */
using System;
using System.Threading.Tasks;
using MassTransit;
using Selmerel.DataContracts;
using Selmerel.DataContracts.Interfaces;
using Selmerel.Transfer.AiAgent;

namespace Selmerel.ApiFramework.Consumers
{
    public class AiFlowMonitoringConsumer : IConsumer<AiFlowMonitoringUpdateRelayMessage>
    {
        public AiFlowMonitoringConsumer(IAiServiceManager aiCommunicationManager)
        {
            _aiCommunicationManager = aiCommunicationManager;
        }

        public async Task Consume(ConsumeContext<AiFlowMonitoringUpdateRelayMessage> context)
        {
            var message = context.Message;
            var request = message.Request;
            // An exception here reaches MassTransit as a failed consume.
            await _aiCommunicationManager.SendMonitoringUpdateRequest(request);
        }

        private IAiServiceManager _aiCommunicationManager;
    }
}
