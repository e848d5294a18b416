/*
 * Parameter whose name, type, size and value are plain auto-properties with no validation or
 * conversion of Value. The constructors take a SqlDbType and translate it to a DbType through
 * GetDbType.
 */
using System;
using System.Data;
using System.Data.Common;

namespace Salesforce.Ado.Net.Legacy
{
    public class SfParameter : DbParameter
    {
        public SfParameter()
        {

        }

        public SfParameter(string name, SqlDbType type)
        {
            this.ParameterName = name;
            this.DbType = GetDbType(type);
        }

        public SfParameter(string name, SqlDbType type, int size)
        {
            this.ParameterName = name;
            this.DbType = GetDbType(type);
            this.Size = size;
        }

        public SfParameter(string name, SqlDbType type, object value)
        {
            this.ParameterName = name;
            this.DbType = GetDbType(type);
            this.Value = value;
        }

        /// <summary>
        /// The parameterless constructor leaves this at 0, which is DbType.AnsiString.
        /// </summary>
        public override System.Data.DbType DbType { get; set; }

        public override System.Data.ParameterDirection Direction { get; set; }

        public override bool IsNullable { get; set; }

        public override string ParameterName { get; set; }

        public override int Size { get; set; }

        public override string SourceColumn { get; set; }

        public override bool SourceColumnNullMapping { get; set; }

        public override System.Data.DataRowVersion SourceVersion { get; set; }

        public override object Value { get; set; }

        /// <summary>
        /// Folds SQL Server types into a few DbTypes. All character types become String and all
        /// date and time types become DateTime. Float and Real become Decimal along with Money, so
        /// SqlDbType.Money gives DbType.Decimal. Unlisted types, such as UniqueIdentifier or
        /// Binary, fall back to String.
        /// </summary>
        private System.Data.DbType GetDbType(SqlDbType type)
        {
            switch (type)
            {
                case SqlDbType.Char:
                case SqlDbType.NChar:
                case SqlDbType.NVarChar:
                case SqlDbType.Text:
                case SqlDbType.VarChar:
                    return System.Data.DbType.String;
                case SqlDbType.DateTime:
                case SqlDbType.Date:
                case SqlDbType.Time:
                case SqlDbType.DateTime2:
                    return System.Data.DbType.DateTime;
                case SqlDbType.Bit:
                    return System.Data.DbType.Boolean;
                case SqlDbType.Decimal:
                case SqlDbType.Float:
                case SqlDbType.Money:
                case SqlDbType.Real:
                case SqlDbType.SmallMoney:
                    return System.Data.DbType.Decimal;
                case SqlDbType.BigInt:
                    return System.Data.DbType.Int64;
                case SqlDbType.Int:
                    return System.Data.DbType.Int32;
                case SqlDbType.SmallInt:
                    return System.Data.DbType.Int16;
                default:
                    return System.Data.DbType.String;
            }
        }

        /// <summary>
        /// Does nothing, so DbType keeps whatever was last set.
        /// </summary>
        public override void ResetDbType()
        {
        }
    }
}
