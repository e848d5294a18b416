/*
 * Creates ADO.NET commands, connections, parameters and data adapters for a provider type by
 * asking the host's provider manager for that type's DbProviderFactory and calling the matching
 * create method.
 */
using System.Data.Common;
using Selmerel.Core;

namespace Selmerel.Database;

internal class AgentDbFactory
{
    /// <summary>
    /// Read through the host on every access rather than captured once, so each call uses whatever
    /// manager the host exposes at that moment.
    /// </summary>
    private IDbProviderManager ProviderManager => _host.DbProviders;
    private readonly IServerComponentHost _host;

    public  AgentDbFactory(IServerComponentHost host)
    {
        _host = host;
    }
    
    public DbProviderFactory GetFactory(DataProviderType providerType)
    {
        return ProviderManager.GetFactory(providerType);
    }

    public DbCommand CreateCommand(DataProviderType providerType)
    {
        var factory = GetFactory(providerType);
        return factory.CreateCommand();
    }

    public DbConnection CreateConnection(DataProviderType providerType){
        var factory = GetFactory(providerType);
        // The null-conditional call makes this method return null when the manager returns no
        // factory for the provider type.
        return factory?.CreateConnection();
    }
    public DbParameter CreateParameter(DataProviderType providerType)
    {
        var factory = GetFactory(providerType);
        return factory.CreateParameter();
    }

    public DbDataAdapter CreateDataAdapter(DataProviderType providerType)
    {
        var factory = GetFactory(providerType);
        return factory.CreateDataAdapter();
    }
}
