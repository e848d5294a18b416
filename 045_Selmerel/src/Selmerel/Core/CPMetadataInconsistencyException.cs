using System;

namespace Selmerel.Core;

/// <summary>
/// Raised when an object's data does not agree with its metadata, such as a foreign key missing from its relationship.
/// </summary>
[Serializable]
public class CPMetadataInconsistencyException : CPException
{
    public CPMetadataInconsistencyException(string message)
        : base(message)
    {
    }

    public CPMetadataInconsistencyException(string message, Exception innerException)
        : base(message, innerException)
    {
    }
}
