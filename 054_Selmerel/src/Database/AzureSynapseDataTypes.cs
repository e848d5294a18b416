/*
 * Declares the type list for Azure Synapse dedicated pools, tying each SQL type name to a core
 * type and a SqlDbType value, with a length for sized types. Passing typeof(SqlDbType) to the base
 * names the enum that the provider values belong to. The ODBC-based lists leave that choice to the
 * base default.
 */
using System.Data;
using Selmerel.Core;
using Selmerel.Packaging;

namespace Selmerel.Database
{
    /// <summary>
    /// Data type list for AzureSynapse Dedicated, shares a lot in common with the SQL Server SqlDbType enum.
    /// </summary>
    public class AzureSynapseDataTypes : DbDataTypeList
    {
        public AzureSynapseDataTypes()
            : base(typeof(SqlDbType))
        {
            Add("bigint",
                CoreDbType.Int64,
                SqlDbType.BigInt);

            // Sized entries pass a maximum length, which is 8000 for byte types and single-byte
            // character types.
            Add("binary",
                CoreDbType.Binary,
                SqlDbType.Binary,
                8000);

            Add("binary",
                CoreDbType.Guid,
                SqlDbType.Binary,
                8000);

            Add("bit",
                CoreDbType.Boolean,
                SqlDbType.Bit);

            Add("bit",
                CoreDbType.Boolean,
                SqlDbType.Bit);

            Add("char",
                CoreDbType.Char,
                SqlDbType.Char,
                8000);

            Add("char",
                CoreDbType.Char,
                SqlDbType.Char,
                8000);

            // date and time have their own core types here, while the ADO list folds them into
            // DateTime.
            Add("date",
                CoreDbType.Date,
                SqlDbType.Date);

            // datetime, datetime2 and smalldatetime share CoreDbType.DateTime and differ only in
            // SqlDbType.
            Add("datetime",
                CoreDbType.DateTime,
                SqlDbType.DateTime);

            Add("datetime2",
                CoreDbType.DateTime,
                SqlDbType.DateTime2);

            Add("datetimeoffset",
                CoreDbType.DateTimeOffset,
                SqlDbType.DateTimeOffset);

            // decimal and numeric both map to CoreDbType.Decimal and SqlDbType.Decimal and both
            // pass 38, so the two entries differ only in name.
            Add("decimal",
                CoreDbType.Decimal,
                SqlDbType.Decimal,
                38);

            Add("float",
                CoreDbType.Single,
                SqlDbType.Float);

            Add("int",
                CoreDbType.Int32,
                SqlDbType.Int);

            Add("money",
                CoreDbType.Money,
                SqlDbType.Money);

            // The Unicode types stop at 4000 because each character takes two of the 8000 bytes.
            Add("nchar",
                CoreDbType.NChar,
                SqlDbType.NChar,
                4000);

            Add("numeric",
                CoreDbType.Decimal,
                SqlDbType.Decimal,
                38);

            Add("nvarchar",
                CoreDbType.NVarChar,
                SqlDbType.NVarChar,
                4000);

            // The (max) names reuse the base SqlDbType with int.MaxValue as length and carry their
            // own core types, which sets them apart from the sized forms.
            Add("nvarchar(max)",
                CoreDbType.SqlMaxLengthString,
                SqlDbType.NVarChar,
                int.MaxValue);

            Add("real",
                CoreDbType.Double,
                SqlDbType.Real);

            Add("smalldatetime",
                CoreDbType.DateTime,
                SqlDbType.SmallDateTime);

            Add("smallint",
                CoreDbType.Int16,
                SqlDbType.SmallInt);

            Add("smallmoney",
                CoreDbType.SingleCurrency,
                SqlDbType.SmallMoney);

            Add("time",
                CoreDbType.Time,
                SqlDbType.Time);

            Add("tinyint",
                CoreDbType.UByte,
                SqlDbType.TinyInt);

            Add("uniqueidentifier",
                CoreDbType.Guid,
                SqlDbType.UniqueIdentifier);

            Add("varbinary",
                CoreDbType.Binary,
                SqlDbType.VarBinary,
                8000);

            // varbinary(max) follows the same pattern, keeping SqlDbType.VarBinary with
            // int.MaxValue and its own core type.
            Add("varbinary(max)",
                CoreDbType.SqlMaxLengthGuid,
                SqlDbType.VarBinary,
                int.MaxValue);

            Add("varchar",
                CoreDbType.VarChar,
                SqlDbType.VarChar,
                8000);

            // varchar(max) likewise pairs SqlDbType.VarChar and int.MaxValue with a core type
            // distinct from varchar.
            Add("varchar(max)",
                CoreDbType.SqlMaxLengthAnsiString,
                SqlDbType.VarChar,
                int.MaxValue);
        }
    }
}
