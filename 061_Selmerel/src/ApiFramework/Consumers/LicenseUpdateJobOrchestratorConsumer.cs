/*
 * Uses the base license-update handling under its own consumer type and adds nothing else.
 */
using Selmerel.Core;

namespace Selmerel.ApiFramework.Consumers;

public class LicenseUpdateJobOrchestratorConsumer : LicenseUpdateConsumerBase
{
    public LicenseUpdateJobOrchestratorConsumer(IProvidesHost tenantServices) : base(tenantServices)
    {
    }
}
