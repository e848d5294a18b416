using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.Transfer.Dataflow;

/// <summary>
/// Aggregates all the information needed for generating the lookup sql statement
/// against a single dimension table.
/// </summary>
[DebuggerDisplay("{Name}")]
public class LoadLookupInfo : NamedBase
{
    /// <summary>
    /// A list of effective and expiry date types used to filter columns
    /// </summary>
    private static readonly ScdFieldType[] EffectiveExpiryDatesTypes =
    [
        ScdFieldType.EffectiveDate, 
        ScdFieldType.ExpirationDate,
        ScdFieldType.EffectiveDateWithDefault
    ];

    /// <summary>
    /// The database entity from which this lookup gets data.
    /// </summary>
    public IDbMetaObject Entity;

    /// <summary>
    /// Gets the name of the entity.
    /// </summary>
    /// <value>The name of the entity to which this lookup gets data from.</value>
    public string EntityName => Relationship.ParentObjectName; 

    /// <summary>
    /// Gets a value indicating whether the entity has dates that have expiry date or effective date information
    /// </summary>
    /// <value><c>true</c> if the entity has effective or expiry date; otherwise, <c>false</c>.</value>
    public bool HasEffectiveOrExpiryDate
    {
        // Evaluated on each read against the current Entity, so changes to Entity's elements are
        // reflected without caching.
        get
        {
            // Every element is cast to IColumn, so an element that is not a column throws
            // InvalidCastException when this property is read.
            var cols = Entity.Elements.Cast<IColumn>();
            
            // A placeholder expiry date column also counts, so an entity whose only date column is
            // of that kind still reports true.
            return cols.Any(item => EffectiveExpiryDatesTypes.Contains(item.ScdFieldType));
        }
    }

    /// <summary>
    /// Information about all the business key mappings needed to be made.
    /// </summary>
    public List<FlowDocumentItemMap> BusinessKeyMaps { get; } = new FlowDocumentMapList();

    /// <summary>
    /// Information about the table for which lookup needs to be generated.
    /// This is used for generating fully qualified name
    /// </summary>
    public TableInfo TableInfo { get { return new TableInfo(Entity.TableName, Entity.TableSchema); } }

    /// <summary>
    /// Gets or sets the value for the active dimension record.
    /// </summary>
    /// <value>The active value.</value>
    public object ActiveValue { get; set; }

    /// <summary>
    /// Gets or sets the value for the non active dimension record.
    /// </summary>
    /// <value>The inactive value.</value>
    public object InactiveValue { get; set; }

    /// <summary>
    /// Gets or sets the dimension layout.
    /// </summary>
    /// <value>The dimension layout.</value>
    public DbLayout DimLayout { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether this instance has place holder.
    /// </summary>
    /// <value><c>true</c> if this instance has place holder; otherwise, <c>false</c>.</value>
    public bool HasPlaceholder { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether this instance has surrogate key.
    /// </summary>
    /// <value><c>true</c> if this instance has surrogate key; otherwise, <c>false</c>.</value>
    public bool HasSurrogateKey
    { get; set; }

    /// <summary>
    /// Gets or sets the dimension relationship.
    /// </summary>
    /// <value>The relationship.</value>
    public IRelationship Relationship { get; set; }

    /// <summary>
    /// Gets or sets the type of the dimension.
    /// </summary>
    /// <value>The type of the dimension.</value>
    public DimensionType DimensionType { get; set; }

    /// <summary>
    /// Gets or sets the name of the surrogate key column in the fact table.
    /// </summary>
    /// <value>The name of the surrogate key column in the fact table.</value>
    public string SurrogateKeyInFactTable { get; set; }

    /// <summary>
    /// Action for database table for which lookup is being performed.
    /// </summary>
    public FlowDocumentItemAction LookupAction { get; set; }

    /// <summary>
    /// Gets the database layout for the database entity which is added to lookup.
    /// </summary>
    /// <value>The database layout.</value>
    public DbLayout DbLayout
    {
        // Reads through LookupAction on every access rather than storing its own layout.
        get
        {
            // LookupAction must be set and its item data must be a DataflowItemDataDimLookup,
            // otherwise the cast throws; this layout can differ from DimLayout, which is set
            // independently.
            var itemData = (DataflowItemDataDimLookup)LookupAction.ItemData;
            return itemData.DbLayout;
        }
    }

    /// <summary>
    /// Gets or sets related fields info for aggregate dim.
    /// </summary>
    public List<AggregateField> RelatedFieldsForAggregates { get; set; }

    /// <summary>
    /// Gets or sets the lookups of the hubs linked to this lookup.
    /// </summary>
    /// <value>The linked hub lookups.</value>
    public List<LoadLookupInfo> LinkToHubLookups { get; set; } = new List<LoadLookupInfo>();
}
