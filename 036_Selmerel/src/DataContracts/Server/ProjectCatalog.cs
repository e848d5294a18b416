using Selmerel.Core;

namespace Selmerel.DataContracts.Server;

/// <summary>
/// Project Catalog Model to hold project info saved on shared database
/// </summary>
[PersistableTable("ProjectCatalog")]
public class ProjectCatalog
{
    /// <summary>
    /// Gets or sets the unique identifier for the deployed project.
    /// </summary>
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.PrimaryKey)]
    public Guid Id { get; set; } = Guid.NewGuid();

    /// <summary>
    /// Gets or sets the name of the deployed project.
    /// This is a mandatory column with a non-null constraint.
    /// </summary>
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public string Name { get; set; }

    /// <summary>
    /// Gets or sets a brief description of the deployed project.
    /// </summary>
    [PersistableColumn]
    public string? Description { get; set; }
    
    /// <summary>
    /// Gets or sets the deployment ID associated with the project.
    /// This value is mandatory and cannot be null.
    /// </summary>
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]

    public long DeploymentId { get; set; }
    
    /// <summary>
    /// Indicates whether the entity is active.
    /// Defaults to <c>true</c>.
    /// </summary>
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public bool IsActive { get; set; } = true;
}

/// <summary>
/// Project Catalog Filter to be applied on <see cref="ProjectCatalog"/>.
/// </summary>
[PersistableTable("ProjectCatalog")]
public class ProjectCatalogFilter : PersistableFilterBase
{
    /// <summary>
    /// Gets or sets the unique identifier for the deployed project.
    /// </summary>
    [PersistableFilterColumn]
    public Guid Id { get; set; }

    /// <summary>
    /// Gets or sets the name of the deployed project.
    /// This is a mandatory column with a non-null constraint.
    /// </summary>
    [PersistableFilterColumn]
    public string Name { get; set; }
    
    /// <summary>
    /// Gets or sets the deployment ID associated with the project.
    /// This value is mandatory and cannot be null.
    /// </summary>
    [PersistableFilterColumn]
    public long? DeploymentId { get; set; }
}
