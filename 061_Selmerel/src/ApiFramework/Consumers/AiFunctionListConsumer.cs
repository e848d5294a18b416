/*
 * Request-response consumer that asks the service manager for the supported function list and
 * sends the result back to the requester through RespondAsync.
 */
using System;
using System.Threading.Tasks;
using MassTransit;
using Selmerel.DataContracts;
using Selmerel.DataContracts.Interfaces;
using Selmerel.Transfer.AiAgent;

namespace Selmerel.ApiFramework.Consumers
{
    public class AiFunctionListConsumer : IConsumer<AiSupportedFunctionListRelayMessage>
    {
        public AiFunctionListConsumer(IAiServiceManager aiCommunicationManager)
        {
            _aiCommunicationManager = aiCommunicationManager;
        }

        public async Task Consume(ConsumeContext<AiSupportedFunctionListRelayMessage> context)
        {
            var request = context.Message.Request;
            var response = await _aiCommunicationManager.SendFunctionListRequest(request);
            // Only a completed request call reaches this reply; if the call throws, no response is
            // sent from here.
            await context.RespondAsync(response);
        }

        private IAiServiceManager _aiCommunicationManager;
    }
}
