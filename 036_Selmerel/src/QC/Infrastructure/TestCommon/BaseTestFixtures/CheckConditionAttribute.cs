/*
 * Guards decorated methods, constructors, assemblies or modules by testing a condition in OnEntry
 * and throwing InvalidOperationException with ConditionNotMetMessage when it fails; subclasses
 * override both.
 */
using System;
using System.Reflection;
using Selmerel.Core;
using MethodDecorator.Fody.Interfaces;

namespace Selmerel.QC.Infrastructure.TestCommon.BaseTestFixtures;

[AttributeUsage(AttributeTargets.Method | AttributeTargets.Constructor | AttributeTargets.Assembly | AttributeTargets.Module)]
public class CheckConditionAttribute : Attribute, IMethodDecorator
{
    protected virtual string ConditionNotMetMessage => "This method must only be called on a worker server.";

    public void Init(object instance, MethodBase method, object[] args)
    {
    }

    public void OnEntry()
    {
        if (!CheckYourCondition())
        {
            throw new InvalidOperationException(ConditionNotMetMessage);
        }
    }

    /// <summary>
    /// The base condition always holds, so this attribute never throws; subclasses override it to
    /// compare the current product type.
    /// </summary>
    protected virtual bool CheckYourCondition()
    {
        return true;
    }

    public void OnExit()
    {
    }

    public void OnException(Exception exception)
    {
    }
}
