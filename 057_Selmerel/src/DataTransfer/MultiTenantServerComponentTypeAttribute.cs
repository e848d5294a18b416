/*
 * Class-only attribute, not inherited by subclasses, that tags a server component with its
 * multi-tenant component type and an active flag defaulting to true.
 */
using System;
using Selmerel.Core;

namespace Selmerel.DataTransfer;

[AttributeUsage(AttributeTargets.Class, Inherited = false)]
public class MultiTenantServerComponentTypeAttribute : Attribute
{
    public MultiTenantServerComponentTypeAttribute(MultiTenantServerComponentType componentType, bool isActive = true)
    {
        ComponentType = componentType;
        IsActive = isActive;
    }
    
    public MultiTenantServerComponentType ComponentType { get; }
    
    public bool IsActive { get; }
}
