/*
 * Holds parameter settings in plain auto-properties with no validation, and converts a SqlDbType
 * given to a constructor into the nearest DbType.
 */
using System;
using System.Data;
using System.Data.Common;

namespace Salesforce.Ado.Net
{
    public class SfParameter : DbParameter
    {
        public SfParameter()
        {
        }

        public SfParameter(string name, SqlDbType type)
        {
            ParameterName = name;
            DbType = GetDbType(type);
        }

        public SfParameter(string name, SqlDbType type, int size)
        {
            ParameterName = name;
            DbType = GetDbType(type);
            Size = size;
        }

        public SfParameter(string name, SqlDbType type, Object value)
        {
            ParameterName = name;
            DbType = GetDbType(type);
            Value = value;
        }

        /// <summary>
        /// Set directly by the constructors from GetDbType; assigning it afterwards bypasses that
        /// mapping.
        /// </summary>
        public override DbType DbType { get; set; }
        public override ParameterDirection Direction { get; set; }
        public override bool IsNullable { get; set; }
        public override string ParameterName { get; set; }
        public override int Size { get; set; }
        public override string SourceColumn { get; set; }
        public override bool SourceColumnNullMapping { get; set; }
        public override DataRowVersion SourceVersion { get; set; }
        public override object Value { get; set; }

        /// <summary>
        /// Collapses SQL Server types into a few DbType values: every floating or money type, e.g.
        /// Float or Money, becomes Decimal; Date and Time become DateTime; any unlisted type, such
        /// as UniqueIdentifier or Binary, falls back to String.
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
        /// Does nothing, so DbType keeps whatever was last set rather than returning to a default.
        /// </summary>
        public override void ResetDbType()
        {
        }
    }
}
