/*
 * On each base-class timer tick, builds a ServiceInfoPersister for the configured tenant database
 * and, if that database is set, calls its RunECG.
 */
using Selmerel.Core;
using Selmerel.Events;
using Selmerel.Oql;
using Selmerel.Transfer;

namespace MultitenantLandlordService.Server;

/// <summary>
///     Monitors service heartbeats and marks stale services as stopped
/// </summary>
internal class ServiceEcg : ServiceMonitorBase
{
    private ServiceInfoPersister? _serviceInfoPersister =>
        JaldaLinContext.MultitenantConfig?.TenantDbInfo is { } dbInfo
            ? new ServiceInfoPersister(dbInfo)
            : null;

    protected override void OnTimerElapsed()
    {
        RunEcg();
    }

    private void RunEcg()
    {
        // Comparing with false skips both a null persister and a DbInfo marked IsNotSet.
        if(_serviceInfoPersister?.DbInfo.IsNotSet == false)
        {
            _serviceInfoPersister.RunECG();
        }
    }
}
