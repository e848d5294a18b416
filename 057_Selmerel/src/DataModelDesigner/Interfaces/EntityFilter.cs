namespace DataModelDesigner.Interfaces;

/// <summary>
/// Represents a filter for data model entities
/// </summary>
public class EntityFilter : Filter
{
    /// <summary>
    /// Gets or sets a value indicating whether attributes are included in results
/// </summary>
    public bool IncludeAttributes { get; set; }

    /// <summary>
    /// Gets or sets the name of the view to filter entities by
/// </summary>
    public string? ViewName { get; set; }

    /// <summary>
    /// Gets or sets the entity type to filter by
/// </summary>
    public string? Type { get; set; }
}
