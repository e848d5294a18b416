/*
 * Describes a query against the ResourceCatalogArtifact table. Each property names the column it
 * matches by equality, and paging and sort values (MaxItems, StartAt, OrderByList) come from the
 * base filter. Construct fills the common fields in one call. BuildCatalogArtifactFilter then
 * turns them into a name-to-value dictionary, with the sort list serialised to one string.
 */
namespace Selmerel.Core;

[PersistableTable(TableName = "ResourceCatalogArtifact")]
public class CatalogArtifactFilter : PersistableFilterBase
{
    /// <summary>
    /// Gets or sets the primary key for resource manager table.
    /// </summary>
    [PersistableFilterColumn(ColumnName = "Id", Operator = FilterOperator.Equal)]
    public long Id { get; set; }

    [PersistableFilterColumn(ColumnName = "DeploymentId", Operator = FilterOperator.Equal)]
    public long DeploymentId { get; set; }

    [PersistableFilterColumn(ColumnName = "ArtifactPath", Operator = FilterOperator.Equal)]
    public string ArtifactPath { get; set; }

    [PersistableFilterColumn(ColumnName = "FilePath", Operator = FilterOperator.Equal)]
    public string FilePath { get; set; }

    [PersistableFilterColumn(ColumnName = "ArtifactType", Operator = FilterOperator.Equal)]
    public CatalogArtifactType? ArtifactType { get; set; }

    /// <summary>
    /// Defaults to true, so a filter built without setting IsActive asks for active rows only.
    /// </summary>
    [PersistableFilterColumn(ColumnName = "IsActive", Operator = FilterOperator.Equal)]
    public bool IsActive { get; set; } = true;

    [PersistableFilterColumn(ColumnName = "AlternateKey", Operator = FilterOperator.Equal)]
    public string AlternateKey { get; set; }

    [PersistableFilterColumn(ColumnName = "CreatedBy", Operator = FilterOperator.Equal)]
    public string CreatedBy { get; set; }

    /// <summary>
    /// Filter by AiCategory. If null is passed, the AiCategory is unconstrained (all values of AiCategory are returned).
    /// </summary>
    [PersistableFilterColumn(ColumnName = "AiCategory", Operator = FilterOperator.Equal)]
    public AiCategory? AiCategory { get; set; }
    
    [PersistableFilterColumn(ColumnName = "McpGroupId", Operator = FilterOperator.Equal)]
    public Guid McpGroupId { get; set; }

    [PersistableFilterColumn(ColumnName = "ProjectCatalogId", Operator = FilterOperator.Equal)]
    public Guid ProjectCatalogId { get; set; }


    /// <summary>
    /// The new modifier hides a Construct member of the same name on the base filter. The
    /// parameters are copied one-to-one onto the new instance. AiCategory, McpGroupId and
    /// ProjectCatalogId are left at their defaults and must be set afterwards if needed.
    /// </summary>
    public static new CatalogArtifactFilter Construct(int MaxItems, long Id, long DeploymentId, string ArtifactPath,
        string FilePath, CatalogArtifactType? ArtifactType, bool IsActive, int StartAt, string CreatedBy,
        string AlternateKey)
    {
        var catalogArtifactFilter = new CatalogArtifactFilter
        {
            MaxItems = MaxItems,
            Id = Id,
            DeploymentId = DeploymentId,
            ArtifactPath = ArtifactPath,
            FilePath = FilePath,
            ArtifactType = ArtifactType,
            IsActive = IsActive,
            StartAt = StartAt,
            CreatedBy = CreatedBy,
            AlternateKey = AlternateKey
        };
        return catalogArtifactFilter;
    }

    /// <summary>
    /// Produces eleven entries: the ten values Construct sets plus OrderByList. AiCategory,
    /// McpGroupId and ProjectCatalogId do not appear in this dictionary even when set. Null strings
    /// and a null ArtifactType are stored as null values, not omitted.
    /// </summary>
    public Dictionary<string, object> BuildCatalogArtifactFilter()
    {
        var filter = new Dictionary<string, object>()
        {
            { "MaxItems", MaxItems },
            { "Id", Id },
            { "DeploymentId", DeploymentId },
            { "ArtifactPath", ArtifactPath },
            { "FilePath", FilePath },
            { "ArtifactType", ArtifactType },
            { "IsActive", IsActive },
            { "StartAt", StartAt },
            { "CreatedBy", CreatedBy },
            { "OrderByList", SerializeOrderbyList(OrderByList) },
            { "AlternateKey", AlternateKey },
        };

        return filter;
    }

    /// <summary>
    /// Returns null for a null list. Otherwise each OrderBy becomes "FieldName|SortOrder", and the
    /// entries are joined by ToDelimitedString. For example, a FieldName of Name yields an entry
    /// beginning with Name| followed by its SortOrder.
    /// </summary>
    private string SerializeOrderbyList(List<OrderBy> orderBys)
    {
        if (orderBys == null) return null;

        return orderBys.Select(item => $"{item.FieldName}|{item.SortOrder}").ToDelimitedString();
    }
}
