namespace Selmerel.Core;

/// <summary>
/// One access request for a catalog item, with its approval and expiry state.
/// </summary>
[Serializable]
[PersistableTable(TableName = "ResourceCatalogArtifactRequests")]
public class ResourceCatalogArtifactRequests
{
    /// <summary>
    /// Gets or sets the primary key.
    /// </summary>
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.PrimaryKey | PersistableColumnFlags.SystemGenerated)]
    public long Id { get; set; }

    /// <summary>
    /// Gets or sets the userid of the user requested the access to the catalog item.
    /// </summary>
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public long RequestInitiatorId { get; set; }

    /// <summary>
    /// Gets or sets the name of the artifact owner.
    /// </summary>
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public string RequestedArtifactOwnerName { get; set; }

    /// <summary>
    /// Gets or sets the name of the requested artifact.
    /// </summary>
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public string RequestedArtifactName { get; set; }

    /// <summary>
    /// Gets or sets the id of the requested artifact.
    /// </summary>
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public int RequestedArtifactId { get; set; }

    /// <summary>
    /// Gets or sets the purpose for which the access is needed.
    /// </summary>
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public string Purpose { get; set; }

    /// <summary>
    /// Gets or sets the request date.
    /// </summary>
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public DateTime RequestDate { get; set; }

    /// <summary>
    /// Gets or sets the status of request state.
    /// </summary>
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public string Status { get; set; }

    /// <summary>
    /// Gets or sets the DateTime of request fulfilment.
    /// </summary>
    public DateTime RequestFulfilledDate { get; set; }

    /// <summary>
    /// Gets or sets the access expiration date.
    /// </summary>
    public DateTime AccessRevokedDate { get; set; }

    /// <summary>
    /// Gets or sets the access expiration date in days from the day of grant.
    /// </summary>
    public DateTime ExpirationDate { get; set; }
}
