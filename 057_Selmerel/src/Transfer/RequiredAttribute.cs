using System;

namespace Selmerel.Transfer;

/// <summary>
/// Marker attribute to indicate that a property is required.
/// </summary>
[AttributeUsage(AttributeTargets.Property)]
public class RequiredAttribute : Attribute 
{
    /// <summary>
    /// Only marks a property; nothing is validated here.
    /// </summary>
    public RequiredAttribute() { }
}
