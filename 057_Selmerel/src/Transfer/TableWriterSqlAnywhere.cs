/*
 * Reuses the SAP HANA path for SQL Anywhere: a DataTable container, a DataTableReader and the
 * provider's bulk insert. It changes only the copy flag for preserved ids and the container's
 * column typing and row conversion.
 */
using System;
using System.Data;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer
{
    class TableWriterSqlAnywhere : TableWriterSapHana
    {
        public TableWriterSqlAnywhere(TableWriterContext context)
            : base(context)
        {
        }

        protected override IBulkLoadDataContainer CreateContainer()
        {
            return new SqlAnywhereLoadDataContainerDataTable(WriterContext);
        }

        /// <summary>
        /// Uses flag bit 2 instead of the base class's bit 1 to preserve system-generated ids.
        /// </summary>
        protected override void SetCopyOptions(BulkInsertOptions options)
        {
            if (DbLayout.HasSystemGeneratedKey && DbLayout.WriterOptions.PreserveSystemGeneratedIds)
            {
                options.CopyOptions |= 2;
            }
        }
    }

    /// <summary>
    /// Keeps CLR types closer to the source types. Unsigned types stay unsigned, Boolean maps to
    /// bool, and timezone timestamps stay DateTimeOffset, so rows need no conversion.
    /// </summary>
    class SqlAnywhereLoadDataContainerDataTable : SapHanaBulkLoadDataContainerDataTable
    {
        public SqlAnywhereLoadDataContainerDataTable(TableWriterContext writerContext)
            : base(writerContext)
        {
        }

        /// <summary>
        /// Values are stored as read, with nulls as DBNull. There is no UTC step, because
        /// DateTimeOffset columns here are typed DateTimeOffset.
        /// </summary>
        protected override void OnWrite(RecordObject obj, int index)
        {
            var rowValues = new object[WriteableColumns.Length];

            for (int i = 0; i < WriteableColumns.Length; i++)
            {
                var column = WriteableColumns[i];
                rowValues[i] = obj.GetValue(column.Index) ?? DBNull.Value;
            }

            DataTable.Rows.Add(rowValues);
        }

        /// <summary>
        /// Compared with the base mapping, this also accepts Money, SmallMoney, TimeWithTimeZone
        /// and LongVarBinary. Any other unlisted type still throws CPException.
        /// </summary>
        protected override Type GetFieldDataType(CoreDbType dbType)
        {
            return dbType switch
            {
                CoreDbType.Int64 => typeof(long),
                CoreDbType.UInt64 => typeof(ulong),
                CoreDbType.Int32 => typeof(int),
                CoreDbType.UInt32 => typeof(uint),
                CoreDbType.Int16 => typeof(short),
                CoreDbType.UInt16 => typeof(ushort),
                CoreDbType.Double => typeof(double),
                CoreDbType.Single => typeof(float),
                CoreDbType.Numeric or CoreDbType.Money or CoreDbType.Decimal or CoreDbType.SmallMoney => typeof(decimal),
                CoreDbType.Date or CoreDbType.DateTime or CoreDbType.SmallDateTime or CoreDbType.DateTime2 or CoreDbType.Timestamp => typeof(DateTime),
                CoreDbType.TimestampWithTimezone or CoreDbType.DateTimeOffset => typeof(DateTimeOffset),
                CoreDbType.Time or CoreDbType.TimeWithTimeZone => typeof(TimeSpan),
                CoreDbType.Char or CoreDbType.NChar or CoreDbType.VarChar or CoreDbType.NVarChar or CoreDbType.Text or CoreDbType.NText or CoreDbType.Xml or CoreDbType.VarCharMax or CoreDbType.Json or CoreDbType.EncodedString => typeof(string),
                CoreDbType.UByte => typeof(byte),
                CoreDbType.Boolean => typeof(bool),
                CoreDbType.Image or CoreDbType.Timestamp8 or CoreDbType.VarBinary or CoreDbType.VarBinaryMax => typeof(byte[]),
                CoreDbType.DbBlobType or CoreDbType.Binary or CoreDbType.LongVarBinary => typeof(byte[]),
                CoreDbType.Oid => typeof(string),
                CoreDbType.Guid => typeof(Guid),
                _ => throw new CPException(string.Format(Localizable.Messages.InvalidDataTypeP0.Text, dbType)),
            };
        }
    }
}
