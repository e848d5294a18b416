/*
 * Limits decorated code to the worker-only product type; any other JaldaLinContext.ProductType
 * makes OnEntry throw InvalidOperationException.
 */
using Selmerel.Core;

namespace Selmerel.QC.Infrastructure.TestCommon.BaseTestFixtures;

public class IsWorkerServerAttribute : CheckConditionAttribute
{
    protected override string ConditionNotMetMessage => "This method must only be called on a worker environment.";

    protected override bool CheckYourCondition()
    {
        return JaldaLinContext.ProductType == ProductType.ServerWorkerOnly;
    }
}
