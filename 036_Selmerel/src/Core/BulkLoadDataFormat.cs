/*
 * Bulk-load formats; Default is zero and the rest follow as 1 through 8.
 */
namespace Selmerel.Core
{
    public enum BulkLoadDataFormat
    {
        Default = 0,
        Delimited,
        DelimitedWithFilePath,
        Binary,
        Xml,
        Json,
        Csv,
        Parquet,
        CsvFixedWidth,
    }
}
