/*
 * Declares a property-only marker attribute with no data of its own.
 */
using System;

namespace Selmerel.Transfer;

[AttributeUsage(AttributeTargets.Property)]
public class ParameterResolutionIgnoreAttribute : Attribute
{
    public ParameterResolutionIgnoreAttribute() { }
}
