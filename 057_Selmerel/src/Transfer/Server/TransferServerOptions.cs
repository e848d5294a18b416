/*
 * Plain settings passed to the TransferServer constructor, plus a context that owns one Python
 * environment pool.
 */
using System.Collections.Generic;
using Selmerel.Core;

namespace Selmerel.Transfer.Server;

public class TransferServerOptions
{
    public string Name { get; set; }

    public ServerConnectProperties ServerConnectProperties { get; set; }

    public DatabaseInfo DatabaseInfo { get; set; }

    public DatabaseInfo VectorDatabaseInfo { get; set; }
    
    public ILicenseManager LicenseManager { get; set; }

    public DbProviderManager DbProviderManager { get; set; }

    public IEnumerable<ServerComponentTypes> ComponentTypes { get; set; }
}

public class AiServerContext
{
    /// <summary>
    /// Created with the context and never replaced, since the property has no setter.
    /// </summary>
    public PythonEnvironmentPool PythonEnvironmentPool { get; } = new();
}
