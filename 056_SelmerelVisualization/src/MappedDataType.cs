namespace Selmerel.Visualization;

/// <summary>
/// Represents the type of the data mapped in a visualization ui.
/// </summary>
public enum MappedDataType
{
    /// <summary>
    /// Value type for ISupportsMappedDataType.DataType.
    /// </summary>
    Discrete,
    Continuous,
    Time
}
