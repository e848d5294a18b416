/*
 * Builds the SQL Server CE type table by registering entries in the DbDataTypeList base. Each
 * entry joins a name with a CoreDbType and an SqlDbType from System.Data, plus a number and a
 * flag. The base receives typeof(SqlDbType), the enum every native type here uses. All entries are
 * added in the constructor.
 */
using Selmerel.Core;
using System.Data;

namespace Selmerel.Database.Drivers
{
    public class SqlServerCeDataTypes : DbDataTypeList
    {
        public SqlServerCeDataTypes() : base(typeof(SqlDbType))
        {
            Add("Real", CoreDbType.Single, SqlDbType.Real, 0, true);
            Add("bigint", CoreDbType.Int64, SqlDbType.BigInt, 0, true);
            // binary and varbinary carry 8000, twice the 4000 given to nchar and nvarchar.
            Add("binary", CoreDbType.Binary, SqlDbType.Binary, 8000, true);
            Add("bit", CoreDbType.Boolean, SqlDbType.Bit, 0, true);
            Add("datetime", CoreDbType.DateTime, SqlDbType.DateTime, 0, true);
            Add("float", CoreDbType.Double, SqlDbType.Float, 0, true);
            Add("image", CoreDbType.Blob, SqlDbType.Image, 0, true);
            Add("int", CoreDbType.Int32, SqlDbType.Int, 0, true);
            Add("money", CoreDbType.Money, SqlDbType.Money, 0, true);
            Add("nchar", CoreDbType.NChar, SqlDbType.NChar, 4000, true);
            // ntext is registered with CoreDbType.VarChar and the value 0, unlike nvarchar, which
            // uses NVarChar and 4000.
            Add("ntext", CoreDbType.VarChar, SqlDbType.NText, 0, true);
            // The name numeric maps to CoreDbType.Decimal and the native Decimal type.
            Add("numeric", CoreDbType.Decimal, SqlDbType.Decimal, 0, true);
            Add("nvarchar", CoreDbType.NVarChar, SqlDbType.NVarChar, 4000, true);
            Add("smallint", CoreDbType.Int16, SqlDbType.SmallInt, 0, true);
            Add("tinyint", CoreDbType.UByte, SqlDbType.TinyInt, 0, true);
            Add("uniqueidentifier", CoreDbType.Guid, SqlDbType.UniqueIdentifier, 0, true);
            Add("varbinary", CoreDbType.VarBinary, SqlDbType.VarBinary, 8000, true);
        }
    }
}
