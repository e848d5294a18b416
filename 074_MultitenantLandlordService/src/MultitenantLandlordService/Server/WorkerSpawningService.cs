using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Oql;
using Selmerel.Transfer;

namespace MultitenantLandlordService.Server;

/// <summary>
///     Service for spawning worker instances
/// </summary>
public class WorkerSpawningService : ServiceMonitorBase
{
    private ServiceInfoPersister? _serviceInfoPersister =>
        JaldaLinContext.MultitenantConfig?.TenantDbInfo != null
            ? new ServiceInfoPersister(JaldaLinContext.MultitenantConfig?.TenantDbInfo)
            : null;
    private TenantPersister? _tenantPersister =>
        JaldaLinContext.MultitenantConfig?.TenantDbInfo != null
            ? new TenantPersister(JaldaLinContext.MultitenantConfig?.TenantDbInfo)
            : null;

    /// <inheritdoc />
    protected override void OnTimerElapsed()
    {
        // Both counts are -1 when the tenant database info is not set.
        var livingWorkersCount = LoadAliveWorkers();
        var activeTenantCount = LoadActiveTenants();

        var workerTenantLimit = JaldaLinContext.MultitenantConfig?.WorkerTenantLimit ?? -1;

        // Ceiling of tenants over the per-worker limit, minus the living workers; 7 tenants at a
        // limit of 3 with 1 living worker gives 7/3 - 1 + 1 = 2.
        int NumberOfWorkersNeeded()
        {
            int requiredNumberOfWorkers;

            // A limit of 0 throws here, and the -1 fallback when the config is absent gives a
            // negative result.
            if(activeTenantCount % workerTenantLimit == 0)
            {
                requiredNumberOfWorkers = activeTenantCount / workerTenantLimit - livingWorkersCount;
            }
            else
            {
                requiredNumberOfWorkers = activeTenantCount / workerTenantLimit - livingWorkersCount + 1;
            }
            return requiredNumberOfWorkers;
        }

        NumberOfWorkersNeeded();
    }

    /// <summary>
    ///     Returns the total number of tenants with active status.
    /// </summary>
    /// <returns> Total number of tenants with active status. Returns -1 if no tenant database info is set. </returns>
    private int LoadActiveTenants()
    {
        // The check tests the service persister for null but reads the tenant persister; both
        // depend on the same config value.
        if(_serviceInfoPersister == null || _tenantPersister.DbInfo.IsNotSet)
        {
            return -1;
        }
        var tenantInfoFilter = new TenantInfoFilter
        {
            IsActive = true,
        };

        using var connection = _tenantPersister.DbInfo.CreateAndOpenConnection();
        // Counts in memory after fetching every active tenant row.
        return _tenantPersister.Query(tenantInfoFilter, connection).Count();
    }

    /// <summary>
    ///     Returns the total number of alive workers
    /// </summary>
    /// <returns> Total number of workers with active status. Returns -1 if no tenant database info is set. </returns>
    private int LoadAliveWorkers()
    {
        if(_serviceInfoPersister == null || _serviceInfoPersister.DbInfo.IsNotSet)
        {
            return -1;
        }
        var serviceInfoFilter = new ServiceInfoFilter
        {
            IsActive = true,
            ServiceType = ProductType.ServerWorkerOnly,
        };

        // The connection is disposed once this method returns.
        using var connection = _serviceInfoPersister.DbInfo.CreateAndOpenConnection();
        return _serviceInfoPersister.Query(serviceInfoFilter, connection).Count();
    }
}
