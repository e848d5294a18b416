namespace Selmerel.Visualization;

/// <summary>
/// Interface to indicate the given object supports an AxisField.
/// </summary>
public interface ISupportsAxisField
{
    /// <summary>
    /// Index of the current AxisField field.
    /// </summary>
    public int XAxisIndex { get; set; }

    /// <summary>
    /// The name of the AxisField field.
    /// </summary>
    public string XAxisFieldName { get; set; }
}
