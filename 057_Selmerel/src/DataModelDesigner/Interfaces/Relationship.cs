using System.ComponentModel.DataAnnotations;

namespace DataModelDesigner.Interfaces;

/// <summary>
/// Represents a relationship between parent and child entities
/// </summary>
public class Relationship
{
    /// <summary>
    /// Gets or sets the name of the relationship
/// </summary>
    [Required(ErrorMessage = "Relationship name is required")]
    public string Name { get; set; } = null!;

    /// <summary>
    /// Gets or sets the parent entity name
/// </summary>
    [Required(ErrorMessage = "Parent entity is required")]
    public string ParentEntity { get; set; } = null!;

    /// <summary>
    /// Gets or sets the child entity name
/// </summary>
    [Required(ErrorMessage = "Child entity is required")]
    public string ChildEntity { get; set; } = null!;
    
    /// <summary>
    /// Gets or sets the parent alias
/// </summary>
    public string? ParentAlias { get; set; }

    /// <summary>
    /// Gets or sets an array of field mappings between parent and child
/// </summary>
    [Required(ErrorMessage = "Field mappings are required")]
    public FieldMapping[] FieldMappings { get; set; } = null!;

    /// <summary>
    /// Gets or sets "true" for identifying relationship or "false" for non-identifying relationship
/// </summary>
    [Required(ErrorMessage = "Relationship type is required")]
    public bool IsIdentifying { get; set; }

    /// <summary>
    /// Gets or sets the relationship cardinality (e.g., "OneToMany", "ManyToOne", "OneToOne")
/// </summary>
    public string? Cardinality { get; set; }

    /// <summary>
    /// Gets or sets an optional descriptive comment for the relationship
/// </summary>
    public string? Description { get; set; }
}
