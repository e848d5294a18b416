/*
 * Carries settings for a bulk-load staging step; it has no logic, and every property starts at its
 * type's default.
 */
namespace Selmerel.Core;

public class BulkLoadStagingAreaProperties
{
    public int CommandTimeOut { get; set; }
    public string TableName { get; set; }
    public string Columns { get; set; }
    public string FilePath { get; set; }
    public TraceWriter TraceWriter { get; set; }
    public bool IsNullAsEmpty { get; set; }
}
