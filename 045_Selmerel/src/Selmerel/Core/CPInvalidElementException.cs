using System;

namespace Selmerel.Core;

/// <summary>
/// Raised when an element name is not found in a meta object.
/// </summary>
[Serializable]
public class CPInvalidElementException : CPException
{
    public CPInvalidElementException(string message)
        : base(message)
    {
    }

    public CPInvalidElementException(string message, Exception innerException)
        : base(message, innerException)
    {
    }
}
