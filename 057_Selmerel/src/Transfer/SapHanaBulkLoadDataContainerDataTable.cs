/*
 * Buffers records in memory as a DataTable for a bulk insert. OnInitialize builds the columns from
 * the writer context's writeable fields, giving each column the CLR type that GetFieldDataType
 * maps from its core type. OnWrite then adds one row per record, with values in the same field
 * order. IsOpen is always true, and Length counts rows, not bytes.
 */
using System;
using System.Data;
using System.Linq;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer
{
    class SapHanaBulkLoadDataContainerDataTable : BulkLoadDataContainerBase
    {
        public SapHanaBulkLoadDataContainerDataTable(TableWriterContext writerContext)
            : base(writerContext)
        {
        }

        internal DataTable DataTable { get; private set; }

        public override bool IsOpen => true;
        /// <summary>
        /// Length is the row count, so any length-based batch limit a writer checks against this
        /// container compares rows.
        /// </summary>
        public override long Length => DataTable.Rows.Count;

        protected override void OnInitialize()
        {
            base.OnInitialize();
            // Builds both the table and the WriteableColumns snapshot, and OnWrite depends on both
            // being set.
            CreateDataTable();
        }

        /// <summary>
        /// Entry i here lines up with column i of DataTable, because both come from
        /// WriterContext.WriteableFields in the same order.
        /// </summary>
        protected DbLayoutField[] WriteableColumns;

        private void CreateDataTable()
        {
            DataTable = new DataTable { TableName = WriterContext.TableName };
            WriteableColumns = WriterContext.WriteableFields.ToArray();

            foreach (var column in WriterContext.WriteableFields.Select(field => new DataColumn(field.ColumnName, GetFieldDataType(field.CoreDbType))))
            {
                DataTable.Columns.Add(column);
            }
        }

        protected override void OnWrite(RecordObject obj, int index)
        {
            // Positions in rowValues match the table's columns, and a null value becomes
            // DBNull.Value, which DataRow uses for missing values.
            var rowValues = new object[WriteableColumns.Length];

            for (int i = 0; i < WriteableColumns.Length; i++)
            {
                var column = WriteableColumns[i];

                rowValues[i] = obj.GetValue(column.Index) ?? DBNull.Value;

                // A DateTimeOffset column is declared as DateTime in GetFieldDataType, so the
                // value is moved to UTC and converted to DateTime before the row is added. For
                // example, 10:00 +02:00 is stored as 08:00.
                if (column.DataType == DataType.DateTimeWithOffset)
                {
                    if (rowValues[i] is DateTimeOffset dateTimeOffset)
                    {
                        if (rowValues[i] is not DBNull)
                        {
                            rowValues[i] = ValueConverter.ConvertOrDefault(dateTimeOffset.ToUniversalTime(), typeof(DateTime));
                        }
                    }
                }
            }

            DataTable.Rows.Add(rowValues);
        }

        /// <summary>
        /// Virtual so a derived container can use its own mapping. Unsigned types map to the signed
        /// CLR type of the same width, Boolean maps to byte, and Oid maps to string. Any unlisted
        /// type throws CPException naming the type.
        /// </summary>
        protected virtual Type GetFieldDataType(CoreDbType dbType)
        {
            return dbType switch
            {
                CoreDbType.Int64 or CoreDbType.UInt64 => typeof(long),
                CoreDbType.Int32 or CoreDbType.UInt32 => typeof(int),
                CoreDbType.Int16 or CoreDbType.UInt16 => typeof(short),
                CoreDbType.Double => typeof(double),
                CoreDbType.Single => typeof(float),
                CoreDbType.Numeric or CoreDbType.Decimal => typeof(decimal),
                CoreDbType.Date or CoreDbType.DateTime or CoreDbType.TimestampWithTimezone or CoreDbType.SmallDateTime or CoreDbType.DateTime2 or CoreDbType.DateTimeOffset or CoreDbType.Timestamp => typeof(DateTime),
                CoreDbType.Time => typeof(TimeSpan),
                CoreDbType.Char or CoreDbType.NChar or CoreDbType.VarChar or CoreDbType.NVarChar or CoreDbType.Text or CoreDbType.NText or CoreDbType.Xml or CoreDbType.VarCharMax or CoreDbType.Json or CoreDbType.EncodedString => typeof(string),
                CoreDbType.UByte or CoreDbType.Boolean => typeof(byte),
                CoreDbType.Image or CoreDbType.Timestamp8 or CoreDbType.VarBinary or CoreDbType.VarBinaryMax => typeof(byte[]),
                CoreDbType.DbBlobType or CoreDbType.Binary => typeof(byte[]),
                CoreDbType.Oid => typeof(string),
                CoreDbType.Guid => typeof(Guid),
                _ => throw new CPException(string.Format(Messages.InvalidDataTypeP0.Text, dbType)),
            };
        }
    }
}
