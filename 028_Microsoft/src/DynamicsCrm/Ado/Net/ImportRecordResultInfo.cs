/*
 * Describes one failed import row: column, value, error text, message and zero-based record index.
 */
namespace DynamicsCrm.Ado.Net
{
    public class ImportRecordResultInfo
    {
        public string ColumnName { get; set; }
        public string ColumnValue { get; set; }
        public string ErrorInfo { get; set; }
        public string Message { get; set; }
        public int RecordIndex { get; set; }
    }
}
