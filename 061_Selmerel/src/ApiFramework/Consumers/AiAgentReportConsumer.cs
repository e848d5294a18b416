/*
 * MassTransit consumer that takes a relayed report and its dashboard item metadata from the
 * message and passes both to the injected AI service manager for rendering. It completes
 * synchronously and sends no reply.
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
    public class AiAgentReportConsumer : IConsumer<AiAgentReportRelayMessage>
    {
        public AiAgentReportConsumer(IAiServiceManager aiCommunicationManager)
        {
            _aiCommunicationManager = aiCommunicationManager;
        }

        public Task Consume(ConsumeContext<AiAgentReportRelayMessage> context)
        {
            var report = context.Message.Report;
            var dashboardItemMetadata = context.Message.DashboardItem;

            // An exception from RenderReports reaches MassTransit directly, because it is thrown
            // before the completed task is returned.
            _aiCommunicationManager.RenderReports(report, dashboardItemMetadata);
            return Task.CompletedTask;
        }

        private IAiServiceManager _aiCommunicationManager;
    }
}
