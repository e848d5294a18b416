/*
 * Handles task-executed messages from the message bus. For each message it resolves the tenant
 * named in it, fetches that job's monitoring details from the tenant's host, and passes the
 * process id, status and details to the host's task notifier. The host comes from JaldaLinContext,
 * while the injected tenant service is also asked for the tenant's server. When no host exists for
 * the tenant, no monitoring request is made and no subscriber is notified.
 */
using System;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.DataTransfer.MessageQueue;
using Selmerel.Transfer.Server;
using MassTransit;

namespace Selmerel.ApiFramework.Services
{
    public class TaskExecutedConsumerService : IConsumer<TaskExecutedMessage>
    {
        private readonly IProvidesHost tenantService;

        public TaskExecutedConsumerService(IProvidesHost tenantService)
        {
            this.tenantService = tenantService;
        }

        /// <summary>
        /// Any exception is rethrown unchanged, so the message bus sees the consume as failed.
        /// </summary>
        public async Task Consume(ConsumeContext<TaskExecutedMessage> context)
        {
            var taskExecutedMessage = context.Message;
            try
            {
                var tenantName = taskExecutedMessage.TenantName;
                var currentHost = JaldaLinContext.GetInstance(tenantName);
                var server = (TransferServer)tenantService.GetHost(tenantName);

                var monitoringInfo = GetMonitoringInfo(currentHost, taskExecutedMessage.processId);
                currentHost?.TaskNotifier.NotifySubscribers(taskExecutedMessage.processId,
                    taskExecutedMessage.taskStatus, monitoringInfo);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Returns null for a null host. Otherwise it asks the host's proxy for the job's
        /// monitoring info, with action-level details and at most 50 trace items taken from the end
        /// of the trace.
        /// </summary>
        private IJobMonitoringInfo GetMonitoringInfo(IServerComponentHost host, long processId)
        {
            if (host == null)
            {
                return null;
            }
            var proxy = host.Proxy;
            var monitoringRequestInfo = new MonitoringRequestInfo
            {
                ProcessId = processId,
                ReturnActionLevelInfo = true,
                TraceFilter = new TraceItemFilter()
                {
                    JobId = processId,
                    Orientation = FilterOrientation.End,
                    MaxItems = 50,
                    MaxTraceId = 0,
                    MinTraceId = 0
                }
            };
            return proxy.GetJobMonitoringInfo(monitoringRequestInfo);
        }
    }
}
