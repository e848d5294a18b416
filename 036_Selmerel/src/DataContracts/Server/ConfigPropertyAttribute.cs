namespace Selmerel.DataContracts.Server;

/// <summary>
/// Represents an attribute that can be applied to properties, providing
/// information about the property's category, unit, description.
/// </summary>
/// <remarks>
/// This attribute is used to annotate properties with metadata to enhance their
/// documentation and improve understanding in applications that utilize this
/// information, such as code analysis tools or UI generators.
/// </remarks>
/// <param name="category">
/// The category label indicating the group related to the property.
/// This could be used to categorize properties in a broader context.
/// </param>
/// <param name="unit">
/// The optional unit of measurement associated with the property.
/// Defaults to null if not provided.
/// </param>
/// <param name="description">
/// An optional description providing further details or context about the property.
/// Defaults to null if not provided.
/// </param>
[AttributeUsage(AttributeTargets.Property)]
public class ConfigPropertyAttribute(string category, string? unit = null, string? description = null) : Attribute
{
    /// <summary>
    /// Represents a category associated with a property.
    /// </summary>
    /// <remarks>
    /// Used to specify the label describing the category of the property.
    /// Categories can help organize and group properties with similar purposes
    /// or functions in a meaningful way.
    /// </remarks>
    public string? Category { get; set; } = category;

    /// <summary>
    /// Represents a measurement unit associated with a particular property or configuration.
    /// </summary>
    /// <remarks>
    /// This property is typically used to specify the unit of measurement for numerical
    /// values such as limits or thresholds, making the configuration more descriptive
    /// and user-friendly.
    /// </remarks>
    public string? Unit { get; set; } = unit;

    /// <summary>
    /// A textual description of the item.
    /// </summary>
    /// <remarks>
    /// This property contains detailed information about the attribute.
    /// It provides additional context or clarification that aids in understanding
    /// the attribute's purpose and significance.
    /// </remarks>
    public string? Description { get; set; } = description;
}
