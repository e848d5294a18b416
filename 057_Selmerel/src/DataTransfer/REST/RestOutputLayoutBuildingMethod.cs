using System;

namespace Selmerel.DataTransfer.REST;

/// <summary>
/// How user wants the source layout to be built
/// </summary>
[Serializable]
public enum RestOutputLayoutBuildingMethod
{
    /// <summary>
    /// RunRequest builds the output layout from a live call rather than sample text or an XSD.
    /// </summary>
    UseSampleText,
    FromXsd,
    RunRequest,
}
