namespace DataModelDesigner.Interfaces;

/// <summary>
/// Represents a filter for data model attributes
/// </summary>
public class AttributeFilter : Filter
{
    /// <summary>
    /// Gets or sets the attribute names to filter by
/// </summary>
    public List<string>? AttributeNames { get; set; }

    /// <summary>
    /// Gets or sets the data types to filter by
/// </summary>
    public List<string>? DataTypes { get; set; }

    /// <summary>
    /// Gets or sets the primary key flags to filter by
/// </summary>
    public List<bool>? IsPrimaryKey { get; set; }

    /// <summary>
    /// Gets or sets the entity name to filter by
/// </summary>
    public string? EntityName { get; set; }
}
