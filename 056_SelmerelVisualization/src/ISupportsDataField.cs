namespace Selmerel.Visualization;

/// <summary>
/// Interface to indicate the given object supports an DataField.
/// </summary>
public interface ISupportsDataField
{
    /// <summary>
    /// Index of the current DataField field.
    /// </summary>
    public int DataIndex { get; set; }

    /// <summary>
    /// The name of the DataField field.
    /// </summary>
    public string DataFieldName { get; set; }
}
