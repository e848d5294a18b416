/*
 * Parameterless marker attribute for properties and fields; it stores no data.
 */
using System;

namespace Selmerel.TransferFlowUI.Atl;

[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
public class InterfaceApiAttribute : Attribute
{
    public InterfaceApiAttribute()
    {
    }
}
