/*
 * Uses the shared license-update handling as a separate consumer type and adds no behavior.
 */
using Selmerel.Core;

namespace Selmerel.ApiFramework.Consumers;

public class LicenseUpdateWorkerConsumer : LicenseUpdateConsumerBase
{
    public LicenseUpdateWorkerConsumer(IProvidesHost tenantServices) : base(tenantServices)
    {
    }
}
