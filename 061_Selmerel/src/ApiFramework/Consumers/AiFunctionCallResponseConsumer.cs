/*
 * Sends a function call response to the AI communication manager of the tenant named in the
 * message itself rather than in TenantContext. A missing tenant, or a manager of another type,
 * makes the response drop without error.
 */
using System;
using System.Threading.Tasks;
using MassTransit;
using Selmerel.DataContracts;
using Selmerel.Transfer.AiAgent;
using Selmerel.Core;

namespace Selmerel.ApiFramework.Consumers
{
    public class AiFunctionCallResponseConsumer : IConsumer<AiFunctionCallResponseRelayMessage>
    {
        public async Task Consume(ConsumeContext<AiFunctionCallResponseRelayMessage> context)
        {
            var response = context.Message.Response;
            (JaldaLinContext.GetInstance(context.Message.TenantName)?.AiCommunicationManager as AiCommunicationManager)?.HandleFunctionCallResponse(response);
            await Task.CompletedTask;
        }
    }
}
