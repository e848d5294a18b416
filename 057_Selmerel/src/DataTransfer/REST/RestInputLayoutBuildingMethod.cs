using System;

namespace Selmerel.DataTransfer.REST;

/// <summary>
/// How user wants the destination layout to be built
/// </summary>
[Serializable]
public enum RestInputLayoutBuildingMethod
{
    /// <summary>
    /// Selects the source of the input layout; NoLayout means no request layout is built.
    /// </summary>
    UseSampleText,
    FromXsd,
    NoLayout,
    JsonCSharp
}
