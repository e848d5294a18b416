/*
 * Runs a batch of AI function calls off the MassTransit consume path and reports the outcome by
 * publishing an AiFunctionCallResponseRelayMessage. AiFunctionCallResponseConsumer routes that
 * message to the tenant's communication manager. The tenant name and auth token are copied from
 * the incoming message onto the response in both outcomes.
 */
using System;
using System.Threading.Tasks;
using MassTransit;
using Selmerel.DataContracts;
using Selmerel.DataContracts.Interfaces;
using Selmerel.Transfer.AiAgent;
using Selmerel.Core;
using System.Text.Json;

namespace Selmerel.ApiFramework.Consumers
{
    public class AiFunctionCallConsumer : IConsumer<AiFunctionCallBatchRequestRelayMessage>
    {
        public AiFunctionCallConsumer(IAiServiceManager aiCommunicationManager)
        {
            _aiCommunicationManager = aiCommunicationManager;
        }

        public async Task Consume(ConsumeContext<AiFunctionCallBatchRequestRelayMessage> context)
        {
            var aiFunctionCallBatchRequest = context.Message;
            // Fire and forget to avoid blocking execution on the Mass Transit thread.
            Task.Run(async () =>
            {
                try
                {
                    // On success the manager's response is published unchanged.
                    var response = await _aiCommunicationManager.SendFunctionCallRequest(aiFunctionCallBatchRequest.Request);
                    await JaldaLinContext.MassTransitBus.Publish(new AiFunctionCallResponseRelayMessage()
                    {
                        Response = response,
                        TenantName = context.Message.TenantName,
                        AuthToken = context.Message.AuthToken
                    });
                }
                catch (Exception e)
                {
                    // Any exception becomes a failure response that still reaches the receiver. It
                    // carries the exception message, the request's ClientId and the request
                    // serialized with System.Text.Json.
                    await JaldaLinContext.MassTransitBus.Publish(new AiFunctionCallResponseRelayMessage
                    {
                        Response = new AiFunctionCallResponse()
                        {
                            Success = false,
                            ErrorMessage = e.Message,
                            ClientId = aiFunctionCallBatchRequest.Request.ClientId,
                            SerializedAiRequest = JsonSerializer.Serialize(aiFunctionCallBatchRequest.Request)
                        },
                        TenantName = context.Message.TenantName,
                        AuthToken = context.Message.AuthToken
                    });
                }
            });

            // Consume returns as soon as the work is queued, so the incoming message is finished
            // before the function calls complete.
            await Task.CompletedTask;
        }

        private IAiServiceManager _aiCommunicationManager;
    }
}
