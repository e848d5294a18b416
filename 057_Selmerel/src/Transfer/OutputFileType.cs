/*
 * Output file formats; Csv is zero and therefore the default.
 */
namespace Selmerel.Transfer
{
    public enum OutputFileType
    {
        Csv,
        Xlsx,
        Parquet,
        Avro
    }
}
