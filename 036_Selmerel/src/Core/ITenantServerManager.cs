using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.Core.Multitenancy;

#nullable enable
namespace Selmerel.Core;

/// <summary>
/// This interface provides function to manage Multi-tenant Servers.
/// </summary>
public interface ITenantServerManager
{
    /// <summary>
    /// Get a tenant from its's subdomain.
    /// </summary>
    /// <param name="subdomain">The tenant's subdomain</param>
    /// <returns></returns>
    IServerComponentHost? GetServer(string subdomain);
    
    /// <summary>
    /// Get tenant id from tenant subdomain.
    /// </summary>
    /// <param name="subdomain">Tenant subdomain</param>
    /// <returns>Tenant id</returns>
    string? GetTenantId(string subdomain);

    /// <summary>
    /// Gets all tenant servers present on this server.
    /// </summary>
    ICollection<IServerComponentHost> Tenants { get; }
    
    /// <summary>
    /// Receives the tenant information.
    /// </summary>
    IReceivesTenantInfo TenantInfoReceiver { get; }
    
    /// <summary>
    /// Initializes multitenancy.
    /// </summary>
    void InitializeMultitenancy();

    /// <summary>
    /// Time between pulses, in milliseconds.
    /// </summary>
    long PulseIntervalMs { get; }

    /// <summary>
    /// Stops pulses until ResumePulse is called.
    /// </summary>
    void SuspendPulse();

    /// <summary>
    /// Starts pulses again after SuspendPulse.
    /// </summary>
    void ResumePulse();
}
