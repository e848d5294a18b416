using System.ComponentModel.DataAnnotations;

namespace DataModelDesigner.Interfaces;

/// <summary>
/// Represents a mapping between a parent field and a child field
/// </summary>
public class FieldMapping
{
    /// <summary>
    /// Gets or sets the parent field name
/// </summary>
    [Required(ErrorMessage = "Parent field name is required")]
    public string ParentFieldName { get; set; } = null!;

    /// <summary>
    /// Gets or sets the child field name
/// </summary>
    [Required(ErrorMessage = "Child field name is required")]
    public string ChildFieldName { get; set; } = null!;
}
