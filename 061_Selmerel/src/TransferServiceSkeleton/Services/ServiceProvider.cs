/*
 * Groups the message bus, tenant service, job service and dashboard filter builder into one
 * object, so that controllers can receive them through a single constructor parameter.
 */
using MassTransit;
using Selmerel.Core;
using Selmerel.ApiFramework.Dashboard;
using Selmerel.ApiFramework.Services;

namespace Selmerel.TransferServiceSkeleton.Services;

public class ServiceProvider
{
    public IBus Bus { get; }
    public IProvidesHost TenantService { get; }
    public IJobService JobService { get; }
    public IDashboardFilterWhereClause DashboardFilterWhereClause { get; }

    public ServiceProvider(IBus bus, IProvidesHost tenantService, IJobService jobService, IDashboardFilterWhereClause dashboardFilterWhereClause)
    {
        Bus = bus;
        TenantService = tenantService;
        JobService = jobService;
        DashboardFilterWhereClause = dashboardFilterWhereClause;
    }
}
