/*
 * MassTransit consumer that takes a relayed graph and its dashboard item metadata from the message
 * and passes both to the injected AI service manager for rendering. It completes synchronously and
 * sends no reply.
 */
using System.Threading.Tasks;
using MassTransit;
using Selmerel.DataContracts;
using Selmerel.DataContracts.Chat;
using Selmerel.DataContracts.Interfaces;
using Selmerel.Core;
using Selmerel.Transfer.AiAgent;
using MassTransit.Internals;

namespace Selmerel.ApiFramework.Consumers
{
    public class AiAgentGraphConsumer : IConsumer<AiAgentGraphRelayMessage>
    {
        public AiAgentGraphConsumer(IAiServiceManager aiCommunicationManager)
        {
            _aiCommunicationManager = aiCommunicationManager;
        }

        public Task Consume(ConsumeContext<AiAgentGraphRelayMessage> context)
        {
            var graph = context.Message.Graph;
            var dashboardItemMetadata = context.Message.DashboardItem;

            // An exception from RenderGraph reaches MassTransit directly, because it is thrown
            // before the completed task is returned.
            _aiCommunicationManager.RenderGraph(graph, dashboardItemMetadata);
            return Task.CompletedTask;
        }

        private IAiServiceManager _aiCommunicationManager;
    }
}
