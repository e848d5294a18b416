/*
 * An ADO.NET parameter whose settings are plain auto-properties with no checks. The constructors
 * take a SqlDbType and narrow it to a DbType through GetDbType. SetBqDbType is a separate step
 * that maps a CoreDbType to the BigQuery type kept in BqDbType. The two type properties are
 * independent, so setting DbType never changes BqDbType, and setting BqDbType never changes
 * DbType.
 */
using System;
using System.Data;
using System.Data.Common;
using Selmerel.Core;
using Google.Cloud.BigQuery.V2;
using BigQueryDbType = Google.Cloud.BigQuery.V2.BigQueryDbType;
using CoreDbType = Selmerel.Core.CoreDbType;

namespace BigQuery.Ado.Net
{
    public class BqParameter : DbParameter
    {
        public BqParameter()
        {
        }

        public BqParameter(string name, SqlDbType type)
        {
            ParameterName = name;
            DbType = GetDbType(type);
        }

        public BqParameter(string name, SqlDbType type, int size)
        {
            ParameterName = name;
            DbType = GetDbType(type);
            Size = size;
        }

        public BqParameter(string name, SqlDbType type, object value)
        {
            ParameterName = name;
            DbType = GetDbType(type);
            Value = value;
        }

        public override DbType DbType { get; set; }

        public BigQueryDbType BqDbType { get; set; }

        public override ParameterDirection Direction { get; set; }

        public override bool IsNullable { get; set; }

        public override string ParameterName { get; set; }

        public override int Size { get; set; }

        public override string SourceColumn { get; set; }

        public override bool SourceColumnNullMapping { get; set; }

        public override object Value { get; set; }

        /// <summary>
        /// Numeric becomes Float64, not a BigQuery numeric type, and Int32 widens to Int64. Any
        /// type not listed here, such as CoreDbType.Decimal, falls back to String.
        /// </summary>
        public void SetBqDbType(CoreDbType type) =>
            BqDbType = type switch
            {
                CoreDbType.NVarChar => BigQueryDbType.String,
                CoreDbType.Date => BigQueryDbType.Date,
                CoreDbType.DateTime => BigQueryDbType.DateTime,
                CoreDbType.Timestamp => BigQueryDbType.Timestamp,
                CoreDbType.Numeric => BigQueryDbType.Float64,
                CoreDbType.Boolean => BigQueryDbType.Bool,
                CoreDbType.Int32 => BigQueryDbType.Int64,
                CoreDbType.Time => BigQueryDbType.Time,
                CoreDbType.ByteArray => BigQueryDbType.Bytes,
                _ => BigQueryDbType.String,
            };

        /// <summary>
        /// Groups SQL Server types into coarse DbType values. Date and Time both become DateTime,
        /// and every floating or money type becomes Decimal. Types with no case, such as TinyInt or
        /// VarBinary, become String.
        /// </summary>
        private DbType GetDbType(SqlDbType type)
        {
            switch (type)
            {
                case SqlDbType.Char:
                case SqlDbType.NChar:
                case SqlDbType.NVarChar:
                case SqlDbType.Text:
                case SqlDbType.VarChar:
                    return DbType.String;
                case SqlDbType.DateTime:
                case SqlDbType.Date:
                case SqlDbType.Time:
                case SqlDbType.DateTime2:
                    return DbType.DateTime;
                case SqlDbType.Bit:
                    return DbType.Boolean;
                case SqlDbType.Decimal:
                case SqlDbType.Float:
                case SqlDbType.Money:
                case SqlDbType.Real:
                case SqlDbType.SmallMoney:
                    return DbType.Decimal;
                case SqlDbType.BigInt:
                    return DbType.Int64;
                case SqlDbType.Int:
                    return DbType.Int32;
                case SqlDbType.SmallInt:
                    return DbType.Int16;
                default:
                    return DbType.String;
            }
        }

        /// <summary>
        /// Leaves DbType as it was last set, because nothing here clears or recomputes it.
        /// </summary>
        public override void ResetDbType() { }
    }
}
