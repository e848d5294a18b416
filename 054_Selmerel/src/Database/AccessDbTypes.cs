/*
 * Builds the table that ties Access column type names to the framework's core types and to the
 * OdbcType used when binding ODBC parameters. The constructor fills the inherited DbDataTypeList
 * through Add, one entry per name, so the list is complete as soon as an instance exists.
 */
using System.Data.Common;
using System.Data.Odbc;
using Selmerel.Core;

namespace Selmerel.Database
{
    public class AccessDbTypes : DbDataTypeList
    {
        public AccessDbTypes()
            : base()
        {
            Add("bit",
                CoreDbType.Boolean,
                OdbcType.Bit);

            Add("byte",
                CoreDbType.UByte,
                OdbcType.TinyInt);

            Add("number",
                CoreDbType.Decimal,
                OdbcType.Decimal);

            // "currency" shares CoreDbType.Decimal with "number" but binds as OdbcType.Double, so
            // the two names differ only on the ODBC side.
            Add("currency",
                CoreDbType.Decimal,
                OdbcType.Double);

            Add("datetime",
                CoreDbType.DateTime,
                OdbcType.DateTime);

            Add("Real",
                CoreDbType.Double,
                OdbcType.Real);

            // "float" and "Real" both bind as OdbcType.Real; only the core type differs
            // between them.
            Add("float",
                CoreDbType.Single,
                OdbcType.Real);

            Add("double",
                CoreDbType.Double,
                OdbcType.Double);

            Add("smallint",
                CoreDbType.Int16,
                OdbcType.SmallInt);

            Add("integer",
                CoreDbType.Int32,
                OdbcType.Int);

            Add("long",
                CoreDbType.Int64,
                OdbcType.BigInt);

            Add("longchar",
                CoreDbType.Memo,
                OdbcType.Text);

            Add("char",
                CoreDbType.Char,
                OdbcType.Char);

            Add("varchar",
                CoreDbType.VarChar,
                OdbcType.VarChar);

            Add("binary",
                CoreDbType.Binary,
                OdbcType.Binary);

            // "Longbinary" pairs the core Blob type with ODBC VarBinary, while "binary" keeps
            // Binary on both sides.
            Add("Longbinary",
                CoreDbType.Blob,
                OdbcType.VarBinary);
        }
    }
}
