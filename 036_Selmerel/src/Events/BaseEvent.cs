/*
 * Common base for events: each event reports its type, category and verbosity, stamps a tenant
 * name and UTC time when built, and GetEventDataItems flattens these into name/value string pairs
 * that subclasses extend and CalculateEventsDataHash can hash.
 */
using Selmerel.Core;
using System.Text.Json.Serialization;
using System.Runtime.CompilerServices;
using Selmerel.DataContracts;

namespace Selmerel.Events;

[Serializable]
public abstract class BaseEvent : EventArgs
{
    public abstract EventType EventType { get; }

    public abstract EventCategory EventCategory { get; }

    public abstract EventVerbosity Verbosity { get; set; }

    public string CorrelationId => JaldaLinContext.InstanceId.ToString();

    [JsonIgnore]
    [PersistableColumnIgnore]
    public EventSource? EventSource { get; set; }

    /// <summary>
    /// Any source other than Client, including null, gets the service name appended, so Server
    /// gives "Server - " plus the service name and null gives " - " plus the name.
    /// </summary>
    public string Source => EventSource != Events.EventSource.Client ? $"{EventSource} - {JaldaLinContext.ServiceName}" : EventSource?.ToString();

    [PersistableColumnIgnore]
    public string TenantName { get; set; }

    public string ClassName => GetType().FullName ?? GetType().Name;

    public DateTime Timestamp { get; } = DateTime.UtcNow;

    protected BaseEvent()
    {
        // Cloud deployments take the tenant name from the tenant context; other deployments use
        // the server name with port.
        TenantName ??= JaldaLinContext.IsCloudDeployment ? TenantContext.TenantName : ServerNameResolver.ServerNameWithPort;
    }

    protected BaseEvent(BaseEvent baseEvent)
    {
        EventSource = baseEvent.EventSource;
        TenantName = baseEvent.TenantName;
    }

    public virtual IEnumerable<(string Name, string Value)> GetEventDataItems()
    {
        return
        [
            Item(EventCategory),
            Item(EventType),
            Item(Verbosity),
            Item(Source),
            Item(TenantName),
            Item(ClassName),
            Item(Timestamp)
        ];
    }

    public virtual int GetEventsDataHash()
    {
        return 0;
    }
    protected int CalculateEventsDataHash()
    {
        HashCode hash = default;
        foreach (var item in GetEventDataItems())
        {
            // Null values are skipped, and Timestamp is among the items, so events built at
            // different instants normally hash differently.
            if (item.Value is not null)
            {
                hash.Add(item.Value);
            }
        }

        return hash.ToHashCode();
    }

    /// <summary>
    /// The compiler fills name with the argument's source text, so Item(TenantName) yields
    /// "TenantName" but Item(this.TenantName) would yield "this.TenantName".
    /// </summary>
    protected static (string Name, string Value) Item<T>(T value, [CallerArgumentExpression(nameof(value))] string name = "")
    {
        return (name, value?.ToString());
    }
}

public interface ITimedEvent
{
    DateTime? Started { get; init; }
    DateTime? Ended { get; }
    /// <summary>
    /// Null when either Started or Ended is null.
    /// </summary>
    TimeSpan? Elapsed => Ended - Started;
}
