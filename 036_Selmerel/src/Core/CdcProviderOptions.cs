namespace Selmerel.Core;

/// <summary>
/// Contains properties required to initialize cdc providers
/// </summary>
public class CdcProviderOptions
{
    /// <summary>
    /// Table info to generate cdc for
    /// </summary>
    public TableInfo Table { get; set; }

    /// <summary>
    /// Physical table 
    /// </summary>
    public string PhysicalTable { get; set; }

    /// <summary>
    /// Primary key column(s)
    /// </summary>
    public string[] Columns { get; set; }

    /// <summary>
    /// Time to query from for minimum lookup value
    /// </summary>
    public DateTime LowerTime { get; set; }

    /// <summary>
    /// Time to query from for maximum lookup value
    /// </summary>
    public DateTime UpperTime { get; set; }

    /// <summary>
    /// Alias for the source table to be used for joining with CDC table
    /// </summary>
    public string SourceTableAlias { get; set; }

    /// <summary>
    /// Database name
    /// </summary>
    public string Database { get; set; }

    /// <summary>
    /// Database info
    /// </summary>
    public DatabaseInfo DbInfo { get; set; }
}
