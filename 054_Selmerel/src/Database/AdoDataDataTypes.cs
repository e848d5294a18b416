/*
 * Declares the type list used by the ADO provider, where each SQL type name is tied to a core type
 * and an OdbcType, and some entries also carry a numeric limit. The constructor adds every entry
 * through the inherited Add, so the list is fixed once it is constructed.
 */
using System.Data.Common;
using System.Data.Odbc;
using Selmerel.Core;

namespace Selmerel.Database
{
    public class AdoDataDataTypes : DbDataTypeList
    {
        public AdoDataDataTypes()
            : base()
        {
            Add("bit",
                CoreDbType.Blob,
                OdbcType.Bit);

            // Entries with a fourth and fifth argument pass a numeric limit plus true to Add. Here
            // numeric gets 38, and the character and binary types below get 8000.
            Add("numeric",
                CoreDbType.Decimal,
                OdbcType.Numeric,
                38, true);

            Add("datetime",
                CoreDbType.DateTime,
                OdbcType.DateTime);

            Add("Real",
                CoreDbType.Single,
                OdbcType.Real);

            Add("double",
                CoreDbType.Double,
                OdbcType.Double);

            Add("smallint",
                CoreDbType.Int16,
                OdbcType.SmallInt);

            Add("int",
                CoreDbType.Int32,
                OdbcType.Int);

            Add("bigint",
                CoreDbType.Int64,
                OdbcType.BigInt);

            Add("char",
                CoreDbType.Char,
                OdbcType.Char,
                8000, true);

            Add("varchar",
                CoreDbType.VarChar,
                OdbcType.VarChar,
                8000, true);

            // longvarchar shares CoreDbType.VarChar with varchar but binds as ODBC Text with a
            // limit of 65536, so the core type alone does not tell the two names apart.
            Add("longvarchar",
                CoreDbType.VarChar,
                OdbcType.Text,
                65536, true);

            Add("binary",
                CoreDbType.Binary,
                OdbcType.Binary,
                8000, true);

            Add("nchar",
                CoreDbType.NChar,
                OdbcType.NChar,
                8000, true);

            Add("ntext",
                CoreDbType.Memo,
                OdbcType.NText);

            Add("nvarchar",
                CoreDbType.NVarChar,
                OdbcType.NVarChar,
                8000, true);

            Add("uniqueidentifier",
                CoreDbType.Binary,
                OdbcType.UniqueIdentifier);

            // smalldatetime, date and time all map to CoreDbType.DateTime and differ only in the
            // OdbcType they bind as.
            Add("smalldatetime",
                CoreDbType.DateTime,
                OdbcType.SmallDateTime);

            Add("text",
                CoreDbType.Memo,
                OdbcType.Text);

            Add("timestamp",
                CoreDbType.Timestamp,
                OdbcType.Timestamp);

            Add("tinyint",
                CoreDbType.Int16,
                OdbcType.TinyInt);

            Add("varbinary",
                CoreDbType.Binary,
                OdbcType.VarBinary,
                8000, true);

            Add("date",
                CoreDbType.DateTime,
                OdbcType.Date);

            Add("time",
                CoreDbType.DateTime,
                OdbcType.Time);

            // decimal passes 15 where numeric passes 38, although both map to CoreDbType.Decimal.
            Add("decimal",
                CoreDbType.Decimal,
                OdbcType.Decimal,
                15, true);

            Add("image",
                CoreDbType.Blob,
                OdbcType.Image);
        }
    }
}
