/*
 * Limits decorated code to the listener-only product type: OnEntry throws unless
 * JaldaLinContext.ProductType equals ServerListenerOnly.
 */
using System.Runtime.CompilerServices;
using Selmerel.Core;

namespace Selmerel.QC.Infrastructure.TestCommon.BaseTestFixtures;

public class IsListenerServerAttribute : CheckConditionAttribute
{
    protected override string ConditionNotMetMessage => "This method must only be called on a listener environment.";

    protected override bool CheckYourCondition()
    {
        return JaldaLinContext.ProductType == ProductType.ServerListenerOnly;
    }
}
