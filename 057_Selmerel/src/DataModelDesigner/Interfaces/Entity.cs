using System.ComponentModel.DataAnnotations;

namespace DataModelDesigner.Interfaces;

/// <summary>
/// Represents an entity in a data model that can be added/retrieved comprehensively with all its details
/// </summary>
public class Entity
{
    /// <summary>
    /// Gets or sets the name of the entity to add
/// </summary>
    [Required(ErrorMessage = "Entity name is required")]
    public string Name { get; set; } = null!;

    /// <summary>
    /// Gets or sets type of the entity to add
/// </summary>
    [Required(ErrorMessage = "Entity type is required")]
    public string Type { get; set; } = null!;

    /// <summary>
    /// Gets or sets the schema to which to add the entity. Default: "dbo"
/// </summary>
    public string Schema { get; set; } = "dbo";

    /// <summary>
    /// Gets or sets an array of attributes (fields) to add to the entity
/// </summary>
    public Attribute[]? Attributes { get; set; }

    /// <summary>
    /// Gets or sets an array of relationships to create for this entity
/// </summary>
    public Relationship[]? Relationships { get; set; }

    /// <summary>
    /// Gets or sets an optional descriptive comment for the entity
/// </summary>
    public string? Description { get; set; }
}
