/*
 * Limits decorated code to the scheduler product type; any other JaldaLinContext.ProductType makes
 * OnEntry throw InvalidOperationException with the scheduler message.
 */
using System.Runtime.CompilerServices;
using Selmerel.Core;

namespace Selmerel.QC.Infrastructure.TestCommon.BaseTestFixtures;

public class IsSchedulerServerAttribute : CheckConditionAttribute
{
    protected override string ConditionNotMetMessage => "This method must only be called on a scheduler environment.";

    protected override bool CheckYourCondition()
    {
        return JaldaLinContext.ProductType == ProductType.Scheduler;
    }
}
