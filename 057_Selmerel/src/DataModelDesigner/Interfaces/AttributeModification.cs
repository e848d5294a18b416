using System.ComponentModel.DataAnnotations;

namespace DataModelDesigner.Interfaces;

/// <summary>
/// Provides a set of options for modifying an existing field
/// </summary>
public class AttributeModification
{

    /// <summary>
    /// Gets or sets original field name
/// </summary>
    [Required(ErrorMessage = "Original attribute name is required")]
    public string OriginalName { get; set; } = null!;

    /// <summary>
    /// Gets or sets new field name
/// </summary>
    public string? NewName { get; set; } = null!;

    /// <summary>
    /// Gets or sets a new Data type
/// </summary>
    public string? NewDataType { get; set; } = null!;

    /// <summary>
    /// Gets or sets a new maximum length for string types
/// </summary>
    public int? NewLength { get; set; }

    /// <summary>
    /// Gets or sets a new scale for decimal/numeric types
/// </summary>
    public int? NewScale { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether is a field nullable
/// </summary>
    public bool? IsNullable { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether should it be set as a primary key field
/// </summary>
    public bool? SetAsPrimaryKey { get; set; }
}
