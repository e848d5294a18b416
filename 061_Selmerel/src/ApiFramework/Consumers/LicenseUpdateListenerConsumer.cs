/*
 * Uses the shared license-update handling as its own consumer type, with no added behavior.
 */
using Selmerel.Core;

namespace Selmerel.ApiFramework.Consumers;

public class LicenseUpdateListenerConsumer : LicenseUpdateConsumerBase
{
    public LicenseUpdateListenerConsumer(IProvidesHost tenantServices) : base(tenantServices)
    {
    }
}
