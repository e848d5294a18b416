using System.ComponentModel.DataAnnotations;

namespace DataModelDesigner.Interfaces;

/// <summary>
/// Represents a field (column, property or attribute) in a data model entity
/// </summary>
public class Attribute
{
    /// <summary>
    /// Gets or sets the field (column, property or attribute) name
/// </summary>
    [Required(ErrorMessage = "Attribute name is required")]
    public string Name { get; set; } = null!;

    /// <summary>
    /// Gets or sets the data type
/// </summary>
    [Required(ErrorMessage = "Data type is required")]
    public string DataType { get; set; } = null!;

    /// <summary>
    /// Gets or sets the maximum length for string types
/// </summary>
    public long Length { get; set; }

    /// <summary>
    /// Gets or sets the scale for decimal/numeric types
/// </summary>
    public int Scale { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether is this field a primary key
/// </summary>
    public bool IsPrimaryKey { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether is this field a foreign key
/// </summary>
    public bool IsForeignKey { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether does this field allow null values
/// </summary>
    public bool IsNullable { get; set; }

    /// <summary>
    /// Gets or sets the description/comment for this field
/// </summary>
    public string? Description { get; set; }
}
