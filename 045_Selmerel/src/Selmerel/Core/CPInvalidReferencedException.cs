using System;

namespace Selmerel.Core;

/// <summary>
/// Raised when an object has no referenced object under the given alias.
/// </summary>
[Serializable]
public class CPInvalidReferencedException : CPException
{
    public CPInvalidReferencedException(string objectName, string referencedAlias)
        : base($"Object <{objectName}> has no referenced object <{referencedAlias}>.")
    {
    }
}
