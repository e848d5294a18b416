/*
 * Allows decorated code on worker-only or listener-only product types; OnEntry throws for every
 * other JaldaLinContext.ProductType, Scheduler included.
 */
using Selmerel.Core;

namespace Selmerel.QC.Infrastructure.TestCommon.BaseTestFixtures;

public class IsWorkerOrListenerServerAttribute : CheckConditionAttribute
{
    protected override string ConditionNotMetMessage => "This method must only be called on a worker or listener environment.";

    protected override bool CheckYourCondition()
    {
        return JaldaLinContext.ProductType == ProductType.ServerWorkerOnly ||
               JaldaLinContext.ProductType == ProductType.ServerListenerOnly;
    }
}
