using System;

namespace Selmerel.Core;

/// <summary>
/// Raised when a meta object is not found.
/// </summary>
[Serializable]
public class CPInvalidObjectException : CPException
{
    public CPInvalidObjectException(string message)
        : base(message)
    {
    }

    public CPInvalidObjectException(string message, Exception innerException)
        : base(message, innerException)
    {
    }
}
