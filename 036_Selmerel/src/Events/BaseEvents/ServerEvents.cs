/*
 * Base types for server-scoped events: the server name doubles as the tenant name, and component
 * events add the name of an IProcessor.
 */
using Selmerel.Core;

namespace Selmerel.Events.BaseEvents;

public abstract class ServerEvent : IntegrationEvent
{
    public string ServerName { get; init; }


    [Obsolete("Only for reflection. Do not use.", true)]
    public ServerEvent() { }

    protected ServerEvent(string serverName)
    {
        ServerName = serverName;
        TenantName = serverName;
    }

    public override EventVerbosity Verbosity { get; set; } = EventVerbosity.Information;
}

public abstract class ServerComponentEvent : ServerEvent
{
    public string? ComponentName { get; }

    [Obsolete("Only for reflection. Do not use.", true)]
    public ServerComponentEvent() { }

    protected ServerComponentEvent(string serverName, IProcessor component) : base(serverName)
    {
        // A null component yields a null ComponentName instead of throwing. The property has no
        // setter, so constructors are its only place of assignment.
        ComponentName = component?.Name;
    }
}
