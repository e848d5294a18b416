namespace DataModelDesigner.Interfaces;

/// <summary>
/// Represents an entity map.
/// </summary>
public class EntityMap
{
    /// <summary>
    /// Gets or sets the source entity name.
    /// </summary>
    public string SourceEntity { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the target entity name.
    /// </summary>
    public string TargetEntity { get; set; } = string.Empty;
}
