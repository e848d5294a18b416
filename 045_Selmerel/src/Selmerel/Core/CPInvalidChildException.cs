using System;

namespace Selmerel.Core;

/// <summary>
/// Raised when an object has no child of the given name.
/// </summary>
[Serializable]
public class CPInvalidChildException : CPException
{
    public CPInvalidChildException(string message)
        : base(message)
    {
    }

    public CPInvalidChildException(string message, Exception innerException)
        : base(message, innerException)
    {
    }
}
