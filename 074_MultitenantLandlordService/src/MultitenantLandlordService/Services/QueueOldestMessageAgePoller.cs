/*
 * Polls the "job" Service Bus queue every five seconds and raises two metric events: when the
 * oldest waiting job message was enqueued, and how many peeked messages are waiting. Each cycle
 * first needs the queue confirmed through the administration client, then peeks up to 1000
 * messages without consuming them, and both metrics come from that one batch. A message is waiting
 * when its body yields a tenant name and job id and the Redis job cache holds no worker for that
 * job. Failures are raised as HandledExceptionEvent and the loop goes on.
 */
using Selmerel.Core;
using Selmerel.Core.Multitenancy;
using Selmerel.Events.ErrorEvents;
using Selmerel.Transfer;
using Selmerel.Transfer.Server;
using Azure.Messaging.ServiceBus;
using Azure.Messaging.ServiceBus.Administration;
using System.Text.Json;

namespace MultitenantLandlordService.Services
{
    public class QueueOldestMessageAgePoller : BackgroundService
    {
        private readonly ServiceBusClient _serviceBusClient;
        /// <summary>
        /// Not readonly because Receiver creates it lazily; it stays null until creation succeeds.
        /// </summary>
        private ServiceBusReceiver _serviceBusReceiver;
        private readonly RedisJobCacheService _jobCache;
        private const string QueueName = "job";
        private const int PeekWindow = 1000;
        private readonly ServiceBusAdministrationClient _adminClient;
        /// <summary>
        /// Set once and never reset, so the existence check runs only until the queue is first
        /// found.
        /// </summary>
        private bool _queueVerified;

        /// <summary>
        /// The transport check comes first because both clients are built from the Service Bus
        /// connection string.
        /// </summary>
        public QueueOldestMessageAgePoller(AppConfig appConfig)
        {
            if (appConfig.QueueTransport != MassTransitTransport.AzureServiceBus)
                throw new InvalidOperationException("QueueTransport must be AzureServiceBus.");

            var sb = appConfig.AzureServiceBusConfig;
            _serviceBusClient = new ServiceBusClient(sb.ConnectionString);
            _jobCache = new RedisJobCacheService(JaldaLinContext.CacheService);
            _adminClient = new ServiceBusAdministrationClient(sb.ConnectionString);
        }

        private ServiceBusReceiver Receiver
        {
            get
            {
                if (_serviceBusReceiver != null)
                    return _serviceBusReceiver;

                try
                {
                    _serviceBusReceiver = _serviceBusClient.CreateReceiver(QueueName);
                }
                catch (ServiceBusException)
                {
                    // Queue does not exist yet; will try again on next cycle
                }

                return _serviceBusReceiver;
            }
        }

        protected override async Task ExecuteAsync(CancellationToken stoppingToken)
        {
            while (!stoppingToken.IsCancellationRequested)
            {
                if (!_queueVerified)
                {
                    // Until the queue is found, each cycle waits five seconds and skips peeking
                    // and both events.
                    if (await QueueExistsAsync(stoppingToken))
                        _queueVerified = true;
                    else
                    {
                        await Task.Delay(TimeSpan.FromSeconds(5), stoppingToken);
                        continue;
                    }
                }

                // Starts empty so that a missing receiver or a failed peek still raises both
                // events: an age event stamped with the current time and a count of zero.
                IReadOnlyList<ServiceBusReceivedMessage> batch = [];
                var receiver = Receiver;
                if (receiver != null)
                {
                    try
                    {
                        // Peeking from sequence number 0 reads up to PeekWindow messages from the
                        // front of the queue without locking or removing them; messages past the
                        // first 1000 are not seen.
                        batch = await receiver.PeekMessagesAsync(PeekWindow, 0, stoppingToken);
                    }
                    catch (Exception ex)
                    {
                        JaldaLinContext.EventManager.RaiseEvent(new HandledExceptionEvent(ex));
                    }
                }

                await RaiseOldestMessageAgeEvent(batch, stoppingToken);
                await RaiseActiveMessageCountEvent(batch, stoppingToken);

                // When stoppingToken is cancelled this delay throws OperationCanceledException,
                // which ends ExecuteAsync.
                await Task.Delay(TimeSpan.FromSeconds(5), stoppingToken);
            }
        }

        private async Task RaiseOldestMessageAgeEvent(IReadOnlyList<ServiceBusReceivedMessage> batch, CancellationToken ct)
        {
            ServiceBusReceivedMessage oldest = null;
            try
            {
                oldest = await PeekOldestWaitingMessageAsync(batch, ct);
            }
            catch (Exception ex)
            {
                JaldaLinContext.EventManager.RaiseEvent(new HandledExceptionEvent(ex));
            }

            // With no waiting message the event carries the current UTC time, the same value an
            // empty queue produces.
            QueueOldestMessageAgeEvent evt = oldest != null
                ? new QueueOldestMessageAgeEvent(oldest.EnqueuedTime.UtcDateTime)
                : new QueueOldestMessageAgeEvent(DateTime.UtcNow);

            JaldaLinContext.EventManager.RaiseEvent(evt);
        }

        private async Task RaiseActiveMessageCountEvent(IReadOnlyList<ServiceBusReceivedMessage> batch, CancellationToken ct)
        {
            try
            {
                var count = await CountWaitingMessagesAsync(batch, ct);
                JaldaLinContext.EventManager.RaiseEvent(new JobQueueMessageCountEvent(count));
            }
            catch (Exception ex)
            {
                JaldaLinContext.EventManager.RaiseEvent(new HandledExceptionEvent(ex));
            }
        }

        private async Task<bool> QueueExistsAsync(CancellationToken ct)
        {
            try
            {
                var response = await _adminClient.QueueExistsAsync(QueueName, ct);
                return response.Value;
            }
            catch (Exception ex)
            {
                JaldaLinContext.EventManager.RaiseEvent(new HandledExceptionEvent(ex));
                return false;
            }
        }

        /// <summary>
        /// Bodies that cannot be parsed are skipped; a cache error makes IsJobInProcessAsync return
        /// false, so that message is counted as waiting.
        /// </summary>
        private async Task<int> CountWaitingMessagesAsync(IReadOnlyList<ServiceBusReceivedMessage> batch, CancellationToken ct)
        {
            var count = 0;
            foreach (var message in batch)
            {
                if (!TryExtractTenantAndJobId(message.Body.ToString(), out var tenantName, out var jobId))
                    continue;

                if (!await IsJobInProcessAsync(tenantName, jobId))
                    count++;
            }
            return count;
        }

        /// <summary>
        /// Returns the first waiting message in peek order, which is the earliest enqueued among
        /// those peeked; unparsable bodies are skipped as in the count.
        /// </summary>
        private async Task<ServiceBusReceivedMessage> PeekOldestWaitingMessageAsync(IReadOnlyList<ServiceBusReceivedMessage> batch, CancellationToken ct)
        {
            foreach (var message in batch)
            {
                if (!TryExtractTenantAndJobId(message.Body.ToString(), out var tenantName, out var jobId))
                    continue;

                if (!await IsJobInProcessAsync(tenantName, jobId))
                    return message;
            }

            return null;
        }

        /// <summary>
        /// A job is in process when the cache holds a non-blank worker for its tenant and id; a
        /// cache failure counts as not in process.
        /// </summary>
        private async Task<bool> IsJobInProcessAsync(string tenantName, long jobId)
        {
            try
            {
                var worker = await _jobCache.GetWorker(new JobId(jobId, tenantName));
                return !string.IsNullOrWhiteSpace(worker);
            }
            catch (Exception ex)
            {
                JaldaLinContext.EventManager.RaiseEvent(new HandledExceptionEvent(ex));
                return false;
            }
        }

        /// <summary>
        /// Tries headers.TenantName with headers.JobId first, then message.tenantName with
        /// message.value; a pair is used only when the tenant is non-blank and the id positive. For
        /// example headers {"TenantName":"t1","JobId":"42"} give t1 and 42, while a JobId of 0
        /// falls through to the message object. Malformed JSON raises a HandledExceptionEvent and
        /// returns false with the outputs left empty and zero.
        /// </summary>
        private static bool TryExtractTenantAndJobId(string envelopeJson, out string tenantName, out long jobId)
        {
            tenantName = string.Empty;
            jobId = 0;
            if (string.IsNullOrWhiteSpace(envelopeJson))
                return false;

            try
            {
                using var doc = JsonDocument.Parse(envelopeJson);
                var root = doc.RootElement;

                if (root.TryGetProperty("headers", out var headers))
                {
                    var existingTenant = TryGetString(headers, "TenantName");
                    var existingJobId = TryGetInt64(headers, "JobId");

                    if (!string.IsNullOrWhiteSpace(existingTenant) && existingJobId > 0)
                    {
                        tenantName = existingTenant;
                        jobId = existingJobId;
                        return true;
                    }
                }

                if (root.TryGetProperty("message", out var message))
                {
                    var messageTenant = TryGetString(message, "tenantName");
                    var messageJobId = TryGetInt64(message, "value");

                    if (!string.IsNullOrWhiteSpace(messageTenant) && messageJobId > 0)
                    {
                        tenantName = messageTenant;
                        jobId = messageJobId;
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                JaldaLinContext.EventManager.RaiseEvent(new HandledExceptionEvent(ex));
            }

            return false;
        }

        private static string TryGetString(JsonElement obj, string name)
        {
            if (!obj.TryGetProperty(name, out var value))
                return null;

            // Values that are not strings come back as their JSON text, so a numeric 7 becomes
            // "7".
            return value.ValueKind == JsonValueKind.String ? value.GetString() : value.ToString();
        }

        private static long TryGetInt64(JsonElement obj, string name)
        {
            if (!obj.TryGetProperty(name, out var value))
                return 0;

            // Accepts a JSON number that fits in Int64 or a string holding one; anything else,
            // such as 3.5 or "abc", yields 0, which callers treat as no id.
            if (value.ValueKind == JsonValueKind.Number && value.TryGetInt64(out var number))
                return number;

            if (value.ValueKind == JsonValueKind.String && long.TryParse(value.GetString(), out var parsed))
                return parsed;

            return 0;
        }

        /// <summary>
        /// Disposes the receiver when one was created, then the client, blocking on their async
        /// disposal.
        /// </summary>
        public override void Dispose()
        {
            _serviceBusReceiver?.DisposeAsync().AsTask().GetAwaiter().GetResult();
            _serviceBusClient.DisposeAsync().AsTask().GetAwaiter().GetResult();
            base.Dispose();
        }
    }
}
