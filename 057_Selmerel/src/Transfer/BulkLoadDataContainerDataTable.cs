/*
 * Gathers records in memory as rows of a DataTable. Its columns are the context's writeable
 * fields, in the same order, with their names and types. Length is the row count, and the
 * container always reports itself open.
 */
using System;
using System.Data;
using System.Linq;

namespace Selmerel.Transfer
{
    internal class BulkLoadDataContainerDataTable : BulkLoadDataContainerBase
    {
        internal DataTable DataTable { get; private set; }

        private DbLayoutField[] WriteableColumns;

        public BulkLoadDataContainerDataTable(TableWriterContext writerContext) : base(writerContext)
        {
        }

        public override bool IsOpen => true;

        public override long Length => DataTable.Rows.Count;

        protected override void OnInitialize()
        {
            base.OnInitialize();

            CreateDataTable();
        }

        private void CreateDataTable()
        {
            DataTable = new DataTable { TableName = WriterContext.TableName };

            WriteableColumns = WriterContext.WriteableFields.ToArray();

            foreach (var dataColumn in WriterContext.WriteableFields.Select(
                         field => new DataColumn(field.ColumnName, field.FieldDataType)))
            {
                DataTable.Columns.Add(dataColumn);
            }
        }


        /// <summary>
        /// Column colIndex takes the record value at the field's own Index: if the first writeable
        /// field has Index 5, record value 5 goes into column 0. Nulls become DBNull.Value, which
        /// DataTable rows use for missing values.
        /// </summary>
        protected override void OnWrite(RecordObject obj, int index)
        {
            var values = new object[WriteableColumns.Length];

            for (int colIndex = 0; colIndex < WriteableColumns.Length; ++colIndex)
            {
                var fieldInfo = WriteableColumns[colIndex];
                var val = obj.GetValue(fieldInfo.Index);
                values[colIndex] = val ?? DBNull.Value;
            }

            DataTable.Rows.Add(values);
        }
    }
}
