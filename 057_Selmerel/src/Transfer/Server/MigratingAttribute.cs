using System;

namespace Selmerel.Transfer.Server
{
    /// <summary>
    /// Marks a type whose members are being moved to a newer contract; it changes no behaviour.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface, Inherited = false)]
    public sealed class MigratingAttribute : Attribute
    {
    }
}
