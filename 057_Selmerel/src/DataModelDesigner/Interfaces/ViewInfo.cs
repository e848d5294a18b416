using System.ComponentModel.DataAnnotations;

namespace DataModelDesigner.Interfaces;

/// <summary>
/// Represents information about a view in a data model
/// </summary>
public class ViewInfo
{
    /// <summary>
    /// Gets or sets the name of the view
/// </summary>
    [Required(ErrorMessage = "View name is required")]
    public string Name { get; set; } = null!;

    /// <summary>
    /// Gets or sets an optional descriptive comment for the view
/// </summary>
    public string? Description { get; set; }
	
    /// <summary>
    /// Gets or sets an array of names of entities included in this view
/// </summary>
    [Required(ErrorMessage = "Entity names are required")]
    public IEnumerable<string>? EntityNames { get; set; }
    
    /// <summary>
    /// Gets or sets the number of entities in the view
/// </summary>
    public int EntityCount { get; set; }
    
    /// <summary>
    /// Gets or sets the number of relationships connecting the entities in the view
/// </summary>
    public int RelationshipCount { get; set; }
}
