/*
 * Builds the catalog of SQL Server column type names by calling the base list's Add once per type
 * in the constructor, pairing each name with a CoreDbType and an SqlDbType. Most entries are fully
 * described by Add's arguments. For a few, the constructor takes the first element Add returns and
 * edits its precision, scale and flags in place, so those assignments override whatever Add set.
 */
using System.Data;
using System.Linq;
using Selmerel.Core;

namespace Selmerel.Database.Drivers;

public class SqlServerDataTypes : DbDataTypeList
{
    /// <summary>
    /// Passing typeof(SqlDbType) to the base ties the list to the enum that every entry below uses.
    /// </summary>
    public SqlServerDataTypes() : base(typeof(SqlDbType))
    {
        Add("bigint", CoreDbType.Int64, SqlDbType.BigInt, 19);
        Add("binary", CoreDbType.Binary, SqlDbType.Binary, 8000, isLengthOrPrecisionSupported: true);
        Add("bit", CoreDbType.Boolean, SqlDbType.Bit);
        Add("char", CoreDbType.Char, SqlDbType.Char, 8000);
        Add("date", CoreDbType.Date, SqlDbType.Date, 0);
        Add("datetime", CoreDbType.DateTime, SqlDbType.DateTime, 3, false);
        // The entry is edited after Add, so these three assignments are the final values for
        // datetime2.
        var dateTime2 = Add("datetime2", CoreDbType.DateTime, SqlDbType.DateTime2, 7)[0];
        dateTime2.MaxLengthOrPrecision = 7;
        dateTime2.IsLengthOrPrecisionRequired = false;
        dateTime2.IsLengthOrPrecisionSupported = true;

        // datetimeoffset is added with 0, then given a maximum precision of 7 that is supported
        // but optional.
        var dateTimeOffset = Add("datetimeoffset", CoreDbType.DateTimeOffset, SqlDbType.DateTimeOffset, 0)[0];
        dateTimeOffset.MaxLengthOrPrecision = 7;
        dateTimeOffset.IsLengthOrPrecisionRequired = false;
        dateTimeOffset.IsLengthOrPrecisionSupported = true;

        Add("decimal", CoreDbType.Decimal, SqlDbType.Decimal, 38);

        // float passes no numeric argument to Add; its maximum and default precision are both set
        // to 53 afterwards.
        var floatType = Add("float", CoreDbType.Double, SqlDbType.Float)[0];
        floatType.MaxLengthOrPrecision = 53;
        floatType.LengthOrPrecision = 53;
        floatType.IsLengthOrPrecisionRequired = false;

        Add("geography", CoreDbType.Geography, SqlDbType.Udt, 0, false);
        Add("geometry", CoreDbType.Geometry, SqlDbType.Udt, 0, false);
        Add("image", CoreDbType.Image, SqlDbType.Image, 0, false, isLengthOrPrecisionSupported: false);
        Add("int", CoreDbType.Int32, SqlDbType.Int, 10);
        // money's precision and scale are fixed, so neither is user-settable, yet their limits (19
        // and 4) are still recorded.
        var money = Add("money", CoreDbType.Money, SqlDbType.Money, 0)[0];
        money.IsLengthOrPrecisionSupported = money.IsScaleSupported = false;
        money.MaxLengthOrPrecision = 19;
        money.MaxScale = 4;

        Add("nchar", CoreDbType.NChar, SqlDbType.NChar, 4000);
        Add("ntext", CoreDbType.NText, SqlDbType.NText, 0, false);

        // numeric repeats decimal's arguments and then raises its maximum scale to 38.
        Add("numeric", CoreDbType.Decimal, SqlDbType.Decimal, 38).First().MaxScale = 38;
        Add("nvarchar", CoreDbType.NVarChar, SqlDbType.NVarChar, 4000, isLengthOrPrecisionSupported: true);
        // The "(max)" forms are separate entries under their own names and share their SqlDbType
        // with the sized form.
        Add("nvarchar(max)", CoreDbType.StringMax, SqlDbType.NVarChar, 8000);
        var real = Add("real", CoreDbType.Single, SqlDbType.Real, 0)[0];
        real.IsLengthOrPrecisionSupported = real.IsLengthOrPrecisionRequired = false;
        real.IsScaleSupported = false;

        // rowversion and timestamp both use SqlDbType.Timestamp, so only the name and CoreDbType
        // tell them apart.
        Add("rowversion", CoreDbType.VarBinary, SqlDbType.Timestamp, 0, false,
            isLengthOrPrecisionSupported: false);

        Add("smalldatetime", CoreDbType.SmallDateTime, SqlDbType.SmallDateTime, 0, false);
        Add("smallint", CoreDbType.Int16, SqlDbType.SmallInt, 5);
        // smallmoney follows the same fixed pattern as money, with limits of 10 and 4.
        var smallMoney = Add("smallmoney", CoreDbType.SmallCurrency, SqlDbType.SmallMoney, 0)[0];
        smallMoney.IsLengthOrPrecisionSupported = smallMoney.IsScaleSupported = false;
        smallMoney.MaxLengthOrPrecision = 10;
        smallMoney.MaxScale = 4;

        Add("sql_variant", CoreDbType.StructuredString, SqlDbType.Variant, 8000, false)
            .First().IsLengthOrPrecisionSupported = true;

        Add("text", CoreDbType.Text, SqlDbType.Text, 0, false);

        Add("time", CoreDbType.Time, SqlDbType.Time, 7, isLengthOrPrecisionSupported: true);

        Add("timestamp", CoreDbType.Binary, SqlDbType.Timestamp, 0, false, 8, 0, null, false, false);
        Add("tinyint", CoreDbType.UByte, SqlDbType.TinyInt, 3);
        Add("uniqueidentifier", CoreDbType.Guid, SqlDbType.UniqueIdentifier, 0, isLengthOrPrecisionSupported: false);

        Add("varbinary", CoreDbType.VarBinary, SqlDbType.VarBinary, 8000);
        Add("varbinary(max)", CoreDbType.VarBinaryMax, SqlDbType.VarBinary, 2147483647, isLengthOrPrecisionSupported: false);
        Add("varchar", CoreDbType.VarChar, SqlDbType.VarChar, 8000, isLengthOrPrecisionSupported: true);
        Add("varchar(max)", CoreDbType.AnsiStringMax, SqlDbType.VarChar, 1073741823);
        Add("xml", CoreDbType.Xml, SqlDbType.Xml, 0, false);
        // hierarchyid, geography and geometry all map to SqlDbType.Udt, so a lookup by SqlDbType
        // alone cannot distinguish them.
        Add("hierarchyid", CoreDbType.VarChar, SqlDbType.Udt, 0, false);
    }
}
