using System;
using Selmerel.Core;

namespace Selmerel.Database;

/// <summary>
/// Driver for a provider whose connections, commands and adapters run on a database agent: the
/// factory hands out agent client objects, and the agent builds the connection strings with the
/// provider installed on its machine.
/// </summary>
public class DbAgentDbProviderDriver : DbProviderDriverBase
{
    private readonly IDbAgentProxy Server;
    private readonly DataProviderType ProviderType;

    public DbAgentDbProviderDriver(DbDataTypeList dataTypes, DataProviderType providerType, IDbAgentProxy server)
        : base(dataTypes, new DbAgentClientFactory(server, providerType))
    {
        Server = server;
        ProviderType = providerType;
    }

    protected override IConnectionStringBuilder CreateConnectionStringBuilderEx()
    {
        return new AgentConnectionStringBuilder(Server);
    }

    /// <summary>
    /// The provider class is known only to the runtime info, which creates the provider around
    /// this driver; the provider then sets itself as this driver's provider.
    /// </summary>
    protected override IDbProvider CreateProviderImp()
    {
        throw new InvalidOperationException(
            $"The {ProviderType} provider of a database agent is created by its runtime information, not by the driver.");
    }

    private sealed class AgentConnectionStringBuilder(IDbAgentProxy server) : IConnectionStringBuilder
    {
        public string Build(DatabaseInfo dbInfo) => server.CreateConnectionString(dbInfo);
    }
}
