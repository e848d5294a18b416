/*
 * Sends a relayed AI agent message to the injected service manager, and the message's action
 * decides how: the message is either sent on or recorded as a tool response.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using MassTransit;
using Selmerel.DataContracts;
using Selmerel.DataContracts.Interfaces;
using Selmerel.Transfer.AiAgent;

namespace Selmerel.ApiFramework.Consumers
{
    public class AiAgentRelayMessageConsumer : IConsumer<AiAgentRelayMessage>
    {
        public AiAgentRelayMessageConsumer(IAiServiceManager aiCommunicationManager)
        {
            _aiCommunicationManager = aiCommunicationManager;
        }

        public Task Consume(ConsumeContext<AiAgentRelayMessage> context)
        {
            var message = context.Message.Message;
            var messageRelayType = context.Message.Action;

            // Any action value other than these two is ignored, and the message still counts as
            // consumed.
            switch (messageRelayType)
            {
                case AiMessageRelayType.SendMessage:
                    // A default token is CancellationToken.None, so this consumer cannot cancel
                    // the send.
                    _aiCommunicationManager.SendMessage(message, default(CancellationToken));
                    break;
                case AiMessageRelayType.ToolResponse:
                    _aiCommunicationManager.AddToolResponseMessage(message);
                    break;
            }

            return Task.CompletedTask;
        }

        private IAiServiceManager _aiCommunicationManager;
    }
}
