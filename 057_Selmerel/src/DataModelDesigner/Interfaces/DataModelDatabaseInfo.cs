namespace DataModelDesigner.Interfaces;

/// <summary>
/// Represents information about an open database connection in a data model
/// </summary>
public class DataModelDatabaseInfo
{
    /// <summary>
    /// Gets or sets the database name
/// </summary>
    public string? DatabaseName { get; set; }

    /// <summary>
    /// Gets or sets the data provider type
/// </summary>
    public string? DataProvider { get; set; }
}
