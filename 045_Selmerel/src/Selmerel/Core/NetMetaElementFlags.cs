using System;

namespace Selmerel.Core;

/// <summary>
/// Defines meta member attribute
/// </summary>
[Flags]
public enum NetMetaElementFlags
{
    /// <summary>
    /// Defines the value, for which can be reads
    /// </summary>
    CanRead = 0,

    /// <summary>
    /// Defines the value, for which can be writes
    /// </summary>
    CanWrite = 1,

    /// <summary>
    /// Defines the value, which is shared for all object instances
    /// </summary>
    IsStatic = 2,
}
