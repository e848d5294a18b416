/*
 * Carries database info, a query, a physical table name, a table and a full-load flag.
 */
namespace Selmerel.Core;

public class DataModelCdcOptions
{
    public DatabaseInfo DbInfo { get; set; }
    public SqlQuery SqlQuery { get; set; }
    public string PhysicalTableName { get; set; }
    public Table Table { get; set; }
    public bool PerformFullLoad { get; set; }
}
