using System;

namespace Selmerel.Transfer.Workflow
{
    /// <summary>
    /// Checks that a <see cref="ValidationAttribute"/> asks for on the value of a parameter property.
    /// </summary>
    [Flags]
    public enum ValidationFlags
    {
        None = 0,
        NotNull = 1,
    }
}
