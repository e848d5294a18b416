/*
 * Builds the Snowflake type table in the DbDataTypeList base, one Add call per entry. Each call
 * joins a name with a CoreDbType and an SFDataType, and some calls also pass extra positional
 * values. The base receives typeof(SFDataType) from the Snowflake.Data.Core provider. Some calls
 * end with a string array of further names, and one call changes what Add returns afterward.
 * Everything runs once in the constructor.
 */
using Selmerel.Core;
using Snowflake.Data.Core;

namespace Selmerel.Database.Drivers;

public class SnowflakeDataTypes : DbDataTypeList
{
    public SnowflakeDataTypes() : base(typeof(SFDataType))
    {
        // array and object pass false in the fifth position, as do string and varbinary further
        // down, while the other entries pass true.
        Add("array", CoreDbType.VarChar, SFDataType.ARRAY, 0, false, 0, 0, null, false);
        Add("number", CoreDbType.Int64, SFDataType.FIXED, 0, true);
        Add("binary", CoreDbType.Binary, SFDataType.BINARY, 8388608, true, 0, 0, null, true, null, false);
        Add("boolean", CoreDbType.Boolean, SFDataType.BOOLEAN, 0, true);
        Add("byteint", CoreDbType.Int16, SFDataType.FIXED, 0, true);
        Add("date", CoreDbType.Date, SFDataType.DATE, 0, true);
        // Here Add's return value is a collection, and ForEach sets IsLengthOrPrecisionSupported
        // to false on every item in it, after the call has used the array of names.
        Add("float", CoreDbType.Single, SFDataType.REAL, 0, true, 0, 0, null, null, null, null,
            new string[] { "float4", "float8", "double", "real", "double precision" }).ForEach(item => item.IsLengthOrPrecisionSupported = false);
        // number is added six times, each with a different CoreDbType: Int64, Int32, Money,
        // SmallMoney, Int16 and UByte. One native FIXED name therefore pairs with many core types,
        // and only this Int32 entry passes 38 and a list of more names.
        Add("number", CoreDbType.Int32, SFDataType.FIXED, 38, true, 0, 0, null, true, true,
            null, new string[] { "int", "dec", "numeric", "decimal" });
        // The Money and SmallMoney entries differ only in the pairs 19, 4 and 10, 4 passed in the
        // sixth and seventh positions.
        Add("number", CoreDbType.Money, SFDataType.FIXED, 0, true, 19, 4, null, true, true);
        Add("number", CoreDbType.SmallMoney, SFDataType.FIXED, 0, true, 10, 4, null, true, true);
        Add("object", CoreDbType.Object, SFDataType.OBJECT, 0, false, 0, 0, null, false);
        Add("number", CoreDbType.Int16, SFDataType.FIXED, 0, true);
        Add("string", CoreDbType.VarChar, SFDataType.TEXT, 16777214, false, 0, 0, null, true);
        Add("time", CoreDbType.Time, SFDataType.TIME, 9, true, 0, 0, null, true);
        Add("timestamp_ltz", CoreDbType.DateTimeOffset, SFDataType.TIMESTAMP_LTZ, 9, true, 0, 0, null, true);
        Add("timestamp_ntz", CoreDbType.DateTime, SFDataType.TIMESTAMP_NTZ, 9, true, 0, 0, null, true, null, false);
        Add("timestamp_tz", CoreDbType.DateTimeOffset, SFDataType.TIMESTAMP_TZ, 9, true, 0, 0, null, true);
        Add("number", CoreDbType.UByte, SFDataType.FIXED, 0, true);
        Add("varbinary", CoreDbType.VarBinary, SFDataType.BINARY, 8388608, false, 0, 0, null, true, null, false);
        // varchar, char and nchar all use native TEXT and 16777214, and each is set apart by its
        // CoreDbType and its array of extra names.
        Add("varchar", CoreDbType.NVarChar, SFDataType.TEXT, 16777214, true, 0, 0, null, true, null, false, new[] { "text" });
        Add("char", CoreDbType.Char, SFDataType.TEXT, 16777214, true, 0, 0, null, true, null, false,
            new[] { "character", "char varying" });
        Add("nchar", CoreDbType.NChar, SFDataType.TEXT, 16777214, true, 0, 0, null, true, null, false,
            new[] { "nchar varying" });
    }
}
