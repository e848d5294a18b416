/*
 * Builds MCP service instances for a server-side agent session. It hands that session to each
 * internal service it creates, and filters service types by the options' internal and external
 * switches.
 */
using Selmerel.Core;
using Selmerel.Core.AI.MCP;
using Selmerel.Core.AI.MCP.Services;
using Selmerel.Transfer.AiAgent;

namespace Selmerel.DataTransfer;

public class McpServiceBuilderServer : McpServiceBuilder
{
    private readonly AiAgentSession _session;

    public McpServiceBuilderServer(McpServiceBuilderOptions options, AiAgentSession session)
        : base(options)
    {
        _session = session;
    }
    
    public override IEnumerable<IMcpService> CreateServiceInstances()
    {
        // Materialized to an array so that the session assignment below changes the same instances
        // that are returned, not a fresh enumeration.
        var services = base.CreateServiceInstances().ToArray();

        services.OfType<IMcpInternalService>()
                .ForEach(i =>
                 {
                     i.Session = _session;
                 });

        return services;
    }

    /// <summary>
    /// A type implementing IMcpInternalService is governed only by IncludeInternal; every other
    /// type only by IncludeExternal.
    /// </summary>
    protected override bool AllowedInOptions(Type t)
    {
        return typeof(IMcpInternalService).IsAssignableFrom(t)
               ? _options.IncludeInternal
               : _options.IncludeExternal;
    }
}
