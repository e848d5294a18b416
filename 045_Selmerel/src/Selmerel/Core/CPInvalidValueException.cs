using System;

namespace Selmerel.Core;

/// <summary>
/// Raised when a value cannot be set on an element: it does not convert to the element's type or
/// fails its validation.
/// </summary>
[Serializable]
public class CPInvalidValueException : CPException
{
    public CPInvalidValueException(string elementName, object value, Exception innerException)
        : base($"Invalid value <{value}> for element <{elementName}>.", innerException)
    {
    }
}
