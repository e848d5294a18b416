/*
 * Request-response consumer that awaits the service manager's handling of a client project
 * template request and sends the result back to the requester through RespondAsync.
 */
using System;
using System.Threading.Tasks;
using MassTransit;
using Selmerel.DataContracts;
using Selmerel.DataContracts.Interfaces;
using Selmerel.Transfer.AiAgent;

namespace Selmerel.ApiFramework.Consumers
{
    public class AiClientProjectTemplateRequestConsumer : IConsumer<AiClientProjectTemplateRequestRelayMessage>
    {
        public AiClientProjectTemplateRequestConsumer(IAiServiceManager aiCommunicationManager)
        {
            _aiCommunicationManager = aiCommunicationManager;
        }

        public async Task Consume(ConsumeContext<AiClientProjectTemplateRequestRelayMessage> context)
        {
            var message = context.Message;
            var response = await _aiCommunicationManager.SendClientProjectTemplateRequest(message.Request);
            // A reply is sent only if the request call above completes without throwing.
            await context.RespondAsync(response);
        }

        private IAiServiceManager _aiCommunicationManager;
    }
}
