/*
 * One data difference from regression validation: record number, column name, and baseline and
 * current values as text.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
    public class RegressionDataValidatorErrorRecord : INamed
    {
        public long? RecordNumber { get; set; }
        public string ColumnName { get; set; }
        public string BaselineValue { get; set; }
        public string CurrentValue { get; set; }
        public string Name { get; set; }
    }
}
