using System.ComponentModel.DataAnnotations;

namespace DataModelDesigner.Interfaces;

/// <summary>
/// Represents a filter for data model entities/attributes
/// </summary>
public class Filter : IValidatableObject
{
    /// <summary>
    /// Gets or sets a search expression to filter entities by
/// </summary>
    public string? Expression { get; set; } = null!;

    /// <summary>
    /// Gets or sets a list of specific items to include in results
/// </summary>
    public List<string>? Items { get; set; } = null!;

    IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
    {
        if (string.IsNullOrWhiteSpace(Expression) && Items == null)
        {
            yield return new ValidationResult("Either Expression or Items must be provided", new[] { nameof(Expression), nameof(Items) });
        }
    }
}
