using System.Collections.Generic;

namespace Selmerel.Core;

/// <summary>
/// A permission-oriented listing row. ArtifactType and Permissionlevel are plain strings here, not
/// enums.
/// </summary>
public class ResourceCatalogDTO
{
    /// <summary>
    /// ID of ResourceCatalog. Not ID of ResourceCatalogArtifact,
    /// thus cannot be used to update user permissions on a resourcecatalog item by checking the 'id' column in the ResourcePermissions table.
    /// </summary>
    public long Id { get; set; }

    public string Name { get; set; }

    public string ArtifactPath { get; set; }

    public string Description { get; set; }

    public string Permissionlevel { get; set; }

    public long GroupId { get; set; }

    public long ResourcePermissionsID { get; set; }

    public string ArtifactType { get; set; }
}

/// <summary>
/// Named group of catalog rows. Despite the property name, Commands holds catalog entries.
/// </summary>
public class Category
{
    public string Name { get; set; }

    public List<ResourceCatalogDTO> Commands { get; set; }
}
