namespace Selmerel.Core
{
    /// <summary>
    /// A narrow projection over the artifact table that carries only Name and Description, for
    /// permission listings.
    /// </summary>
    [PersistableTable(TableName = "ResourceCatalogArtifact")]
    public class ResourcePermissionView
    {
        /// <summary>
        /// Name of the ResourceCatalogArtifact
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Description of the ResourceCatalogArtifact
        /// </summary>
        public string Description { get; set; }
    }
}
