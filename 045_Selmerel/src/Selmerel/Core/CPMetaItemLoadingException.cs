using System;

namespace Selmerel.Core;

/// <summary>
/// Raised when a meta model file, a meta object or a meta list cannot be read.
/// </summary>
[Serializable]
public class CPMetaItemLoadingException : CPException
{
    public CPMetaItemLoadingException(string message)
        : base(message)
    {
    }

    public CPMetaItemLoadingException(string message, Exception innerException)
        : base(message, innerException)
    {
    }
}
