using System.ComponentModel.DataAnnotations;

namespace DataModelDesigner.Interfaces;

/// <summary>
/// Represents information about an entity in a data model
/// </summary>
public class EntityInfo
{
    /// <summary>
    /// Gets or sets the entity name
/// </summary>
    [Required(ErrorMessage = "Entity name is required")]
    public string Name { get; set; } = null!;

    /// <summary>
    /// Gets or sets the entity type
/// </summary>
    [Required(ErrorMessage = "Entity type is required")]
    public string Type { get; set; } = null!;

    /// <summary>
    /// Gets or sets the number of attributes/fields
/// </summary>
    public int AttributeCount { get; set; }

    /// <summary>
    /// Gets or sets the number of relationships
/// </summary>
    public int RelationshipCount { get; set; }

    /// <summary>
    /// Gets or sets the optional description
/// </summary>
    public string? Description { get; set; }
}
