/*
 * Options for building a dimensional model: which entities to use, the names of generated control
 * fields, which fields and keys to add, which date and time dimension relationships to build,
 * per-entity options, and how fact tables are handled. Every flag defaults to false and every
 * collection to empty, so no optional field, key or relationship is requested until a caller sets
 * it.
 */
namespace Selmerel.Transfer;

public class DimensionalModelBuilderOptions
{
    public bool NumericFactFieldOnly { get; set; }

    /// <summary>
    /// Unlike its neighbours this is a public field rather than a property, and it starts empty.
    /// </summary>
    public string[] EntitiesToUse = [];

    public string PlaceholderFieldName { get; set; } = "Placeholder";
    public string EffectiveDateFieldName { get; set; } = "EffectiveDate";
    public string ExpirationDateFieldName { get; set; } = "ExpirationDate";
    public string CurrentRecordDesignatorFieldName { get; set; } = "CurrentRecordDesignator";
    public string VersionNumberFieldName { get; set; } = "VersionNumber";
    public string SurrogateKeySuffix { get; set; } = "Key";

    public bool AddSystemGeneratedKey { get; set; }

    public bool AddEffectiveDate { get; set; }

    public bool AddExpirationDate { get; set; }

    public bool AddCurrentRecordDesignator { get; set; }

    public bool AddVersionNumber { get; set; }

    public bool AddPlaceholder { get; set; }

    public bool AddSurrogateKey { get; set; }

    public bool BuildDateTimeDimensionRelationships { get; set; }

    public bool BuildDateDimensionRelationships { get; set; }

    public bool BuildTimeDimensionRelationships { get; set; }

    public Selmerel.Core.NamedObjectList<DimensionModelBuilderEntityOptions>
        EntityOptions {get; set;} = [ ];

    public bool MergeAdjacentFact { get; set; }

    public bool SeparateAdjacentFact { get; set; }

    public string[] IdentifiedFactTables { get; set; } = [];
}
