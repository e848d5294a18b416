using Selmerel.Core;

namespace Selmerel.DataContracts.Server;

/// <summary>
/// Represents a category of templates.
/// </summary>
[PersistableTable("TemplateCategoryModel")]
public class TemplateCategoryModel
{
    /// <summary>
    /// Gets or sets the ID of the category.
    /// </summary>
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.PrimaryKey)]
    public Guid Id { get; set; } = Guid.NewGuid();

    /// <summary>
    /// Gets or sets the name of the category.
    /// </summary>
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public string Name { get; set; }

    /// <summary>
    /// Gets or sets the description of the category.
    /// </summary>
    [PersistableColumn]
    public string? Description { get; set; }
    
    /// <summary>
    /// Gets or sets the icon of the category.
    /// </summary>
    [PersistableColumn]
    public string? Icon { get; set; }
    
    /// <summary>
    /// Gets or sets a value indicating whether this category is a tool.
    /// </summary>
    [PersistableColumn]
    public bool IsTool { get; set; }
    
    /// <summary>
    /// Gets or sets the comma separated tags for the category.
    /// </summary>
    [PersistableColumn]
    public string? Tags { get; set; }
    
    /// <summary>
    /// Gets or sets the tags for the category in list form.
    /// </summary>
    [PersistableColumnIgnore]
    public List<string>? TagsList { get; set; }
    
    /// <summary>
    /// Gets or sets the templates in the category.
    /// </summary>
    [PersistableColumnIgnore]
    public List<TemplateModel> Templates { get; set; } = [];
}
