namespace Selmerel.DataContracts;

/// <summary>
/// OmitRecordIfNullElement is a string, not a bool, and MappingGroupCount defaults to zero.
/// </summary>
public class NormalizeConfiguration
{
    /// <summary>
    /// Gets or sets the current value of the omit record if null element.
    /// </summary>
    public string OmitRecordIfNullElement { get; set; }

    /// <summary>
    /// Gets or sets the current value of the count for parallelism.
    /// </summary>
    public int MappingGroupCount { get; set; }
}
