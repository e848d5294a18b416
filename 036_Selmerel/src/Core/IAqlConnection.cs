using System.Data;

namespace Selmerel.Core;

/// <summary>
/// Database Connection for AQL.
/// </summary>
public interface IAqlConnection : IDbConnection
{
    /// <summary>
    /// Connection settings of the database that this AQL connection serves.
    /// </summary>
    DatabaseInfo DbInfo {get;set;}

    /// <summary>
    /// Gets the data model context associated with the connection.
    /// </summary>
    DataModelContext DataModelContext { get; }

    /// <summary>
    /// Gets the metadata for the specified table.
    /// </summary>
    /// <param name="tableInfo">The information about the table.</param>
    /// <returns>The metadata for the specified table.</returns>
    Table GetTable(TableInfo tableInfo);

    /// <summary>
    /// Gets the metadata for all tables.
    /// </summary>
    /// <returns>An array containing the metadata for all tables.</returns>
    Table[] GetAllTables();
}
