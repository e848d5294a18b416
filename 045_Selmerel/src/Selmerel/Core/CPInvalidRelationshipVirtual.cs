/*
 * Exception derived from CPException whose two constructors pass a message, and optionally an
 * inner exception, straight to the base.
 */
using System;

namespace Selmerel.Core;

[Serializable]
public class CPInvalidRelationshipVirtual : CPException
{
    public CPInvalidRelationshipVirtual(string message)
        : base(message)
    {

    }
    public CPInvalidRelationshipVirtual(string message, Exception innerException)
        : base(message, innerException)
    {

    }
}
