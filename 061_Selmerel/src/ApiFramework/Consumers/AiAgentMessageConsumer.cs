/*
 * Forwards a relayed agent response to RaiseMessageEvent on the AI communication manager of the
 * tenant named by the current TenantContext.
 */
using System.Threading.Tasks;
using MassTransit;
using Selmerel.DataContracts;
using Selmerel.Transfer.AiAgent;
using Selmerel.Core;

namespace Selmerel.ApiFramework.Consumers
{
    public class AiAgentMessageConsumer : IConsumer<AiAgentResponseRelayMessage>
    {
        public Task Consume(ConsumeContext<AiAgentResponseRelayMessage> context)
        {
            // If no instance exists for the tenant, or its manager is not an
            // AiCommunicationManager, the message is dropped without error.
            var message = context.Message.Message;
            (JaldaLinContext.GetInstance(TenantContext.TenantName)?.AiCommunicationManager as AiCommunicationManager)?.RaiseMessageEvent(message);

            return Task.CompletedTask;
        }
    }
}
