/*
 * Uses the shared license-update handling as a separate consumer type and adds no behavior of its
 * own.
 */
using Selmerel.Core;

namespace Selmerel.ApiFramework.Consumers;

public class LicenseUpdateAiServiceConsumer : LicenseUpdateConsumerBase
{
    public LicenseUpdateAiServiceConsumer(IProvidesHost tenantServices) : base(tenantServices)
    {
    }
}
