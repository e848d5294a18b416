/*
 * Row linking a resource catalog artifact to an optional glossary entry and an optional field
 * Guid, tagged with an element type. The filter class maps to the same table and matches each of
 * its properties by equality.
 */
using Selmerel.Core;

namespace Selmerel.Core;

[Serializable]
[PersistableTable(TableName = "ResourceCatalogGlossary")]
public class ResourceCatalogGlossary
{
    /// <summary>
    /// Key produced by the store, so it is left unset on insert.
    /// </summary>
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.PrimaryKey |
                                     PersistableColumnFlags.SystemGenerated)]
    public long Id { get; set; }

    public long ResourceCatalogArtifactId { get; set; }

    /// <summary>
    /// Nullable, so a row can link an artifact and field without any glossary entry.
    /// </summary>
    public long? GlossaryId { get; set; }

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.Guid)]
    public Guid? FieldId { get; set; }

    public string ElementType { get; set; }
}

[PersistableTable(TableName = "ResourceCatalogGlossary")]
public class ResourceCatalogGlossaryFilter : PersistableFilterBase
{
    [PersistableFilterColumn(Operator = FilterOperator.Equal)]
    public long ResourceCatalogArtifactId { get; set; }

    [PersistableFilterColumn(Operator = FilterOperator.Equal)]
    public long GlossaryId { get; set; }

    /// <summary>
    /// Carries the Guid column flag as well as the equality filter, matching the FieldId column on
    /// the row type.
    /// </summary>
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.Guid)]
    [PersistableFilterColumn(Operator = FilterOperator.Equal)]
    public Guid? FieldId { get; set; }

    [PersistableFilterColumn(Operator = FilterOperator.Equal)]
    public string ElementType { get; set; }
}
