using Selmerel.ApiFramework.Consumers;
using Selmerel.Core;
using Selmerel.Core.Multitenancy;
using Selmerel.DataTransfer;
using Selmerel.Oql;
using Azure.Messaging.ServiceBus;
using Azure.Messaging.ServiceBus.Administration;
using global::MultitenantLandlordService.Services;

namespace Selmerel.ApiFramework.Services;

/// <summary>
/// Cleans up orphaned Azure Service Bus entities.
/// Deletes queues of consumer types with IsInstanceSpecificEndpoint = true
/// whose instance GUID belongs to a service reported as dead, and deletes
/// topic subscriptions whose ForwardTo queue or topic no longer exists.
/// </summary>
[MultiTenantServerComponentType(MultiTenantServerComponentType.AzureServiceBusQueueCleanup, true)]
public class AzureServiceBusQueueCleanupComponent : MultiTenantServerComponentBase
{
    private readonly AppConfig _appConfig;
    private readonly ConsumerConfigurations _consumerConfigurations;

    protected override int PulseCount => 300;

    public override bool IsInfraComponent => true;

    public AzureServiceBusQueueCleanupComponent(
        ITenantServerManager tenantServerManager,
        ICurrentTimeProvider currentTimeProvider,
        AppConfig appConfig,
        ConsumerConfigurations consumerConfigurations)
        : base(tenantServerManager, currentTimeProvider)
    {
        _appConfig = appConfig;
        _consumerConfigurations = consumerConfigurations;
    }

    // ─── Poll ──────────────────────────────────────────────────────────────

    protected override async void Poll(IReadOnlyList<DatabaseInfo> dbInfos)
    {
        // Only the primary poller runs the cleanup, so several instances do not delete the same
        // entities at once.
        if (!JaldaLinContext.IsPrimaryPoller)
            return;

        if (_appConfig.QueueTransport != MassTransitTransport.AzureServiceBus)
            return;

        try
        {
            // Poll is async void, so exceptions must be caught here; otherwise they would escape
            // with no caller to observe them.
            await CleanupOrphanedEndpointsAsync();
        }
        catch (Exception ex)
        {
            ErrorInfo = new ErrorInfo(ex);
            JaldaLinContext.EventManager.RaiseEvent(
                new Selmerel.Events.ErrorEvents.HandledExceptionEvent(ex));
        }
    }

    // ─── Core cleanup logic ────────────────────────────────────────────────

    private async Task CleanupOrphanedEndpointsAsync()
    {
        var asbSettings = _appConfig.AzureServiceBusConfig;
        // Without a connection string there is nothing to administer, so the pass is skipped
        // silently.
        if (asbSettings == null || string.IsNullOrWhiteSpace(asbSettings.ConnectionString))
            return;

        var adminClient = new ServiceBusAdministrationClient(asbSettings.ConnectionString);
        var patterns = GetInstanceSpecificConsumerPatterns();

        // With no instance-specific consumers no queue can match, so the subscription pass is
        // skipped as well.
        if (!patterns.Any())
            return;

        // Query the dead services to know which instance GUIDs are safe to purge.
        var persister = new ServiceInfoPersister(JaldaLinContext.MultitenantConfig.TenantDbInfo);
        var deadServices = persister.GetDeadServices();
        var deadInstanceIds = deadServices.Select(s => s.InstanceId).ToHashSet();

        int queuesDeleted = 0;
        int subscriptionsDeleted = 0;

        // ── 1. Queues ──────────────────────────────────────────────────────
        await foreach (var queue in adminClient.GetQueuesAsync())
        {
            // Only queues whose name starts with an instance-specific consumer prefix are
            // candidates, so shared endpoints are never considered here.
            if (!IsInstanceSpecificEndpoint(queue.Name, patterns))
                continue;

            var instanceId = ExtractInstanceId(queue.Name);
            // A queue is deleted only when its trailing GUID belongs to a service reported dead;
            // names without a parseable GUID, or with a live instance's GUID, are kept.
            if (!instanceId.HasValue || !deadInstanceIds.Contains(instanceId.Value))
                continue;

            try
            {
                await adminClient.DeleteQueueAsync(queue.Name);
                queuesDeleted++;
                JaldaLinContext.EventManager.RaiseEvent(
                    new CleanUpOperationEvent($"Deleted dead-instance queue: {queue.Name}"));
            }
            catch (ServiceBusException sbEx) when (sbEx.Reason == ServiceBusFailureReason.MessagingEntityNotFound)
            {
            }
            catch (Exception ex)
            {
                // A failed delete is reported and the loop goes on, so one bad queue does not stop
                // the rest of the pass.
                JaldaLinContext.EventManager.RaiseEvent(
                    new CleanUpOperationEvent($"Error deleting queue {queue.Name}: {ex.Message}"));
            }
        }

        // ── 2. Subscriptions on topics (orphan detection via ForwardTo) ────
        await foreach (var topic in adminClient.GetTopicsAsync())
        {
            await foreach (var sub in adminClient.GetSubscriptionsAsync(topic.Name))
            {
                try
                {
                    var subDetail = await adminClient.GetSubscriptionAsync(topic.Name, sub.SubscriptionName);

                    var forwardTo = subDetail.Value.ForwardTo;
                    // Subscriptions that do not forward anywhere are not orphan candidates and are
                    // skipped.
                    if (string.IsNullOrWhiteSpace(forwardTo))
                        continue;

                    // The destination queue name is the last segment of ForwardTo
                    var destQueueName = forwardTo.Split('/').Last();

                    // Runs after the queue pass, so subscriptions forwarding to queues just
                    // deleted are caught in this same poll.
                    var destQueueExists = await adminClient.QueueExistsAsync(destQueueName);
                    if (destQueueExists)
                        continue;
                    // A topic name may hold slashes (namespace/type), so the whole path after the
                    // host is looked up.
                    var destPath = Uri.TryCreate(forwardTo, UriKind.Absolute, out var destUri) ? destUri.AbsolutePath.Trim('/') : forwardTo;
                    if (await adminClient.TopicExistsAsync(destPath))
                        continue;

                    await adminClient.DeleteSubscriptionAsync(topic.Name, sub.SubscriptionName);
                    subscriptionsDeleted++;
                    JaldaLinContext.EventManager.RaiseEvent(
                        new CleanUpOperationEvent($"Deleted orphan subscription: {topic.Name}/{sub.SubscriptionName} → ForwardTo={destQueueName}"));
                }
                catch (Exception ex)
                {
                    // Any failure, whether reading details, checking the queue or deleting, is
                    // reported per subscription and the scan continues.
                    JaldaLinContext.EventManager.RaiseEvent(
                        new CleanUpOperationEvent($"Error deleting subscription {topic.Name}/{sub.SubscriptionName}: {ex.Message}"));
                }
            }
        }

        JaldaLinContext.EventManager.RaiseEvent(
            new CleanUpOperationEvent($"[AzureServiceBusQueueCleanup] Deleted {queuesDeleted} queues, {subscriptionsDeleted} orphan subscriptions"));
    }

    // ─── Helpers ───────────────────────────────────────────────────────────

    /// <summary>
    /// Returns short type names (no namespace, no "Consumer" suffix) for all consumer
    /// configurations that have IsInstanceSpecificEndpoint = true.
    /// </summary>
    private List<string> GetInstanceSpecificConsumerPatterns()
    {
        // For a type named "OrderConsumer" the pattern is "Order"; every occurrence of "Consumer"
        // is removed, not only a suffix.
        return _consumerConfigurations.GetConfigurations()
            .Where(kvp => kvp.Value.IsInstanceSpecificEndpoint)
            .Select(kvp => kvp.Key.Name.Replace("Consumer", ""))
            .ToList();
    }

    /// <summary>
    /// Returns true when <paramref name="name"/> starts with one of the
    /// instance-specific prefix patterns followed by '_' or '-'.
    /// </summary>
    private static bool IsInstanceSpecificEndpoint(string name, List<string> patterns)
    {
        foreach (var type in patterns)
        {
            // Matching ignores case, so "order_..." and "ORDER-..." both match the pattern
            // "Order".
            if (name.StartsWith(type + "_", StringComparison.OrdinalIgnoreCase))
                return true;
            if (name.StartsWith(type + "-", StringComparison.OrdinalIgnoreCase))
                return true;
        }
        return false;
    }

    /// <summary>
    /// Extracts the trailing GUID that follows the last underscore of an endpoint name.
    /// Returns null when no GUID is found after the last underscore.
    /// </summary>
    private static Guid? ExtractInstanceId(string name)
    {
        var lastUnderscore = name.LastIndexOf('_');
        // A name with no underscore, or ending in one, has no GUID part to parse.
        if (lastUnderscore < 0 || lastUnderscore == name.Length - 1)
            return null;
        var guidPart = name[(lastUnderscore + 1)..];
        // Only the text after the last underscore is parsed, so a GUID joined by '-' to the prefix
        // yields null and its queue is kept.
        return Guid.TryParse(guidPart, out var guid) ? guid : null;
    }
}
