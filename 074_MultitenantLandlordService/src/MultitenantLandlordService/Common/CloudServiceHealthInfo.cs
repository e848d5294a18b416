/*
 * Holds a snapshot of a service's health: its name, two database descriptors, queue transport,
 * monolith flag, event verbosity, and whether Redis and the Python server are connected. The
 * second constructor takes the transport, monolith flag and verbosity from an AppConfig, so
 * callers supply only the live connection checks.
 */
using Selmerel.Core.Multitenancy;
using Selmerel.Events;

namespace MultitenantLandlordService.Common;

public record CloudServiceHealthInfo(
    string ServiceName,
    MinimalDatabaseInfo LorlaviaRepoDbInfo,
    MinimalDatabaseInfo VectorRepoDbInfo,
    MassTransitTransport Transport,
    bool RunAsMonolith,
    EventVerbosity EventVerbosity,
    bool RedisConnected,
    bool IsPythonServerConnected)
{
    /// <summary>
    /// RunMonolithServerInTransferService from the config becomes RunAsMonolith, and QueueTransport
    /// becomes Transport.
    /// </summary>
    public CloudServiceHealthInfo(
        string serviceName,
        MinimalDatabaseInfo lorlaviaRepoDbInfo,
        MinimalDatabaseInfo vectorRepoDbInfo,
        AppConfig appConfig,
        bool isRedisConnected,
        bool isPythonServerConnected) : this(
            serviceName,
            lorlaviaRepoDbInfo,
            vectorRepoDbInfo,
            appConfig.QueueTransport,
            appConfig.RunMonolithServerInTransferService,
            appConfig.EventVerbosity,
            isRedisConnected,
            isPythonServerConnected)
    {
    }
}
