namespace DataModelDesigner.Interfaces;

/// <summary>
/// Represents a filter for data model relationships
/// </summary>
public class RelationshipFilter : Filter
{
    /// <summary>
    /// Gets or sets the source entities to filter by
/// </summary>
    public List<string>? SourceEntities { get; set; }

    /// <summary>
    /// Gets or sets the target entities to filter by
/// </summary>
    public List<string>? TargetEntities { get; set; }

    /// <summary>
    /// Gets or sets the relationship types to filter by
/// </summary>
    public List<string>? RelationshipTypes { get; set; }
}
