namespace Selmerel.Transfer;

/// <summary>
/// Modes for building <see cref="ISupportsBuildingLayouts"/>.
/// 
/// <para>Multiple values can be combined with bitwise or (|) to build or try multiple methods at once, in which case
/// each is tried in turn and the first to succeed wins. For instance,
/// <c>LayoutBuildingModes.FromSpec | LayoutBuildingModes.Default</c> will consider the spec (file or API schema) but
/// will mean the action still builds when the spec cannot be parsed, falling back to the default mode.</para>
/// </summary>
[Flags]
public enum LayoutBuildingModes
{
    /// <summary>
    /// Zero means no mode, so it cannot be tried as a fallback.
    /// </summary>
    None,
    /// <summary>
    /// Powers of two so modes combine; a new mode needs the next free bit, 8.
    /// </summary>
    Default  = 1, // The default for the component, e.g. XML converted into a layout (all possible hierarchical layouts from the XSD)
    FromSpec = 2, // From a spec that the user has provided (XML with XSD, FlatFile with XSD, etc.).
    FromSampleFile = 4, // From reading a part of the file provided by the user to auto-detect things like delimiter, line length etc
    Auto = 32,
    Deserialization = 64,
    Dynamic = 128,
    ForceRebuild = 256,
    RetainOriginal = 2048,
    Server = 4096,
    Smart = 8192,
    Source = 16384,
}
