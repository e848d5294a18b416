/*
 * Maps a product type to the named set of server components it runs. Worker, Listener, Scheduler
 * and AiServer return shared static groups. MonolithServer builds a fresh group from the union of
 * the Worker, Scheduler and Listener sets. Any other type gets an empty group named by its
 * description.
 */
namespace Selmerel.Core;

public static class MultiTenantServerComponentGroups
{
    public static MultiTenantServerComponentGroup GetGroup(ProductType groupType)
    {
        return groupType switch
        {
            ProductType.ServerWorkerOnly => Worker,
            ProductType.ServerListenerOnly => Listener,
            ProductType.Scheduler => Scheduler,
            ProductType.MonolithServer => new MultiTenantServerComponentGroup(nameof(ProductType.MonolithServer),
                [..Worker.ServerComponentTypes.Union(Scheduler.ServerComponentTypes).Union(Listener.ServerComponentTypes)]),
            ProductType.AiServer => AiServer,
            _ => new MultiTenantServerComponentGroup(groupType.GetDescription(), [])
        };
    }

    private static readonly MultiTenantServerComponentGroup Listener = new("Listener",
        [
            MultiTenantServerComponentType.QueueMessageMonitor,
        ]);

    private static readonly MultiTenantServerComponentGroup Scheduler = new(nameof(ProductType.Scheduler),
    [
        MultiTenantServerComponentType.Scheduler,
        MultiTenantServerComponentType.QueueMessageMonitor,
        MultiTenantServerComponentType.FailOverMonitor,
    ]);

    
    private static readonly MultiTenantServerComponentGroup Worker = new("Worker",
    [
        MultiTenantServerComponentType.QueueMessageMonitor,
        MultiTenantServerComponentType.AzureServiceBusQueueCleanup
    ]);

    /// <summary>
    /// An empty set, so the AI server hosts none of these components.
    /// </summary>
    private static readonly MultiTenantServerComponentGroup AiServer = new(nameof(ProductType.AiServer), []);
}

/// <summary>
/// Record equality compares the HashSet by reference, so two groups with equal contents in separate
/// sets are not equal.
/// </summary>
public record MultiTenantServerComponentGroup(
    string Name,
    HashSet<MultiTenantServerComponentType> ServerComponentTypes);
