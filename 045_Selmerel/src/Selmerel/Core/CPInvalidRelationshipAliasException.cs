using System;

namespace Selmerel.Core;

/// <summary>
/// Raised when a relationship alias is not found.
/// </summary>
[Serializable]
public class CPInvalidRelationshipAliasException : CPException
{
    public CPInvalidRelationshipAliasException(string message)
        : base(message)
    {
    }

    public CPInvalidRelationshipAliasException(string message, Exception innerException)
        : base(message, innerException)
    {
    }
}
