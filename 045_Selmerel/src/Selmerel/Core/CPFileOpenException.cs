using System;

namespace Selmerel.Core;

/// <summary>
/// Raised when a meta model file cannot be opened.
/// </summary>
[Serializable]
public class CPFileOpenException : CPException
{
    public CPFileOpenException(string message)
        : base(message)
    {
    }

    public CPFileOpenException(string message, Exception innerException)
        : base(message, innerException)
    {
    }
}
