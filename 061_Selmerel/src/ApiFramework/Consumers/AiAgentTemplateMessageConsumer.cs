/*
 * Forwards a relayed template response to RaiseMessageEvent on the AI communication manager of the
 * current TenantContext tenant.
 */
using System.Threading.Tasks;
using MassTransit;
using Selmerel.DataContracts;
using Selmerel.Transfer.AiAgent;
using Selmerel.Core;

namespace Selmerel.ApiFramework.Consumers
{
    public class AiAgentTemplateMessageConsumer : IConsumer<AiAgentTemplateResponseRelayMessage>
    {
        public Task Consume(ConsumeContext<AiAgentTemplateResponseRelayMessage> context)
        {
            // A missing tenant instance, or a manager of another type, makes the message drop
            // without error.
            var message = context.Message.Message;
            (JaldaLinContext.GetInstance(TenantContext.TenantName)?.AiCommunicationManager as AiCommunicationManager)?.RaiseMessageEvent(message);

            return Task.CompletedTask;
        }
    }
}
