using System.ComponentModel.DataAnnotations;

namespace DataModelDesigner.Interfaces;

/// <summary>
/// Represents a filter for data model entities/attributes
/// </summary>
public class Filter
{
    /// <summary>
    /// Gets or sets a search expression to filter entities by
/// </summary>
    [Required(ErrorMessage = "Either Expression or Items must be provided")]
    public string? Expression { get; set; } = null!;

    /// <summary>
    /// Gets or sets a list of specific items to include in results
/// </summary>
    [Required(ErrorMessage = "Either Expression or Items must be provided")]
    public List<string>? Items { get; set; } = null!;
}
