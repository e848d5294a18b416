using System.Text.Json.Serialization;

namespace Selmerel.Events.ServerEvents;

/// <summary>
/// Represents the event that occurs Connecting, Opening and validating a database connection.
/// </summary>
public class DBConnectionEvent : IntegrationEvent
{
    /// <summary>
    /// Database events are always typed Database; the sealed override stops subclasses from
    /// changing it.
    /// </summary>
    public sealed override EventType EventType => EventType.Database;
    /// <summary>
    /// No initializer, so verbosity stays the enum's default value until a caller sets it.
    /// </summary>
    public sealed override EventVerbosity Verbosity { get; set; }
    public string? ConnectionGuid { get; set; }

    public string? Message { get; set; }

    /// <summary>
    /// Null ConnectionGuid or Message still yields a pair, with a null value.
    /// </summary>
    public override IEnumerable<(string Name, string? Value)> GetEventDataItems()
    {
        return base.GetEventDataItems().Concat([
            Item(ConnectionGuid, nameof(ConnectionGuid)),
            Item(Message, nameof(Message)),
        ]);
    }
}
