using Selmerel.Core;

namespace Selmerel.DataContracts.Server;

/// <summary>
/// Represents a template.
/// </summary>
[PersistableTable("TemplateModel")]
public class TemplateModel
{
    /// <summary>
    /// Gets or sets the id of the template.
    /// </summary>
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.PrimaryKey)]
    public Guid Id { get; set; } = Guid.NewGuid();

    /// <summary>
    /// Gets or sets the name of the template.
    /// </summary>
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public string Name { get; set; }

    /// <summary>
    /// Gets or sets the description of the template.
    /// </summary>
    [PersistableColumn]
    public string? Description { get; set; }

    /// <summary>
    /// Gets or sets the file path of the template.
    /// </summary>
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public string FilePath { get; set; }

    /// <summary>
    /// Gets or sets the artifact path of the template.
    /// </summary>
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public string ArtifactPath { get; set; }

    /// <summary>
    /// Gets or sets the category model id of the template.
    /// </summary>
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public Guid TemplateCategoryModelId { get; set; }

    /// <summary>
    /// Gets or sets the template category model.
    /// </summary>
    [PersistableColumnIgnore]
    public TemplateCategoryModel? TemplateCategory { get; set; }
}
