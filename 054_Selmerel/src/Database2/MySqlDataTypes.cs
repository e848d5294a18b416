/*
 * Builds the MySQL type catalogue used by the provider driver: each entry links a MySQL column
 * type name to a CoreDbType and a MySqlDbType, with a size or digit limit and further flags. The
 * base class is given typeof(MySqlDbType) along with the entries. Entries that take an optional
 * precision or scale are adjusted right after Add, through the first item of the collection Add
 * returns. Several MySQL names share one core type: int and mediumint both map to Int32, json and
 * text to Text, and datetime and timestamp to DateTime.
 */
using Selmerel.Core;
using MySql.Data.MySqlClient;
using System;

namespace Selmerel.Database2
{
    /// <summary>
    /// Catalogue of MySQL column types; every entry is added in the constructor.
    /// </summary>
    public class MySqlDataTypes : DbDataTypeList
    {
        public MySqlDataTypes()
            : base(typeof(MySqlDbType))
        {
            // Digit counts follow the largest value of each integer type: bigint unsigned reaches
            // 18446744073709551615 (20 digits) and signed bigint 9223372036854775807 (19 digits).
            Add("bigint unsigned", CoreDbType.UInt64, MySqlDbType.UInt64, 20, true, 0, 0);
            Add("bigint", CoreDbType.Int64, MySqlDbType.Int64, 19, true, 0, 0);
            // Add returns a collection and [0] is the entry just created, so the limits below
            // apply to bit only; a bit length of up to 64 may be given but is not needed.
            var bit = Add("bit", CoreDbType.Boolean, MySqlDbType.Bit, 64, true, 0, 0)[0];
            bit.MaxLengthOrPrecision = 64;
            bit.IsLengthOrPrecisionRequired = false;
            bit.IsLengthOrPrecisionSupported = true;
            // Char is fixed-length and, like timestamp below, not a type columns are converted to:
            // a string column moved to MySQL becomes varchar.
            Add("char", CoreDbType.Char, MySqlDbType.String, 255, false, 0, 0);
            Add("date", CoreDbType.Date, MySqlDbType.Date, 0, true, 0, 0);
            // Datetime accepts an optional fractional-second precision of 0 to 6 digits.
            var datetime = Add("datetime", CoreDbType.DateTime, MySqlDbType.DateTime, 0, true, 0, 0)[0];
            datetime.MaxLengthOrPrecision = 6;
            datetime.IsLengthOrPrecisionSupported = true;
            // Decimal precision may be given up to 65 digits and scale up to 30, and either may be
            // left out.
            var dec = Add("decimal", CoreDbType.Decimal, MySqlDbType.Decimal, 65, true, 0, 0)[0];
            dec.MaxLengthOrPrecision = 65;
            dec.IsLengthOrPrecisionRequired = false;
            dec.IsLengthOrPrecisionSupported = true;
            dec.MaxScale = 30;
            dec.IsScaleRequired = false;
            dec.IsScaleSupported = true;
            // Double gets no maximum precision here, only the flags that allow one to be given
            // along with a scale of up to 30.
            var dbl = Add("double", CoreDbType.Double, MySqlDbType.Double, 0, true, 0, 0)[0];
            dbl.IsLengthOrPrecisionRequired = false;
            dbl.IsLengthOrPrecisionSupported = true;
            dbl.MaxScale = 30;
            dbl.IsScaleRequired = false;
            dbl.IsScaleSupported = true;
            var flt = Add("float", CoreDbType.Float, MySqlDbType.Float, 0, true, 0, 0)[0];
            flt.IsLengthOrPrecisionRequired = false;
            flt.IsLengthOrPrecisionSupported = true;
            flt.MaxScale = 23;
            flt.IsScaleRequired = false;
            flt.IsScaleSupported = true;
            // Enum and set values are strings, so both map to the core VarChar type and are added
            // with extra arguments that char and varchar do not pass.
            Add("enum", CoreDbType.VarChar, MySqlDbType.Enum, 0, false, 0, 0, null, false);
            Add("json", CoreDbType.Text, MySqlDbType.Text, 1073741823, false, 0, 0);
            Add("int unsigned", CoreDbType.UInt32, MySqlDbType.UInt32, 10, true, 0, 0);
            // Int holds up to 2147483647 and int unsigned up to 4294967295, ten digits each.
            Add("int", CoreDbType.Int32, MySqlDbType.Int32, 10, true, 0, 0);
            // Blob types pass two more arguments than the text types, which otherwise have the
            // same sizes; 65535 bytes is the plain blob limit.
            Add("blob", CoreDbType.Blob, MySqlDbType.Blob, 65535, false, 0, 0, null, false, null, false);
            Add("mediumblob", CoreDbType.MediumBlob, MySqlDbType.MediumBlob, 16777214, false, 0, 0, null, false, null, false);
            Add("longblob", CoreDbType.LongBlob, MySqlDbType.LongBlob, 4294967295, true, 0, 0, null, false, null, false);
            Add("tinyblob", CoreDbType.TinyBlob, MySqlDbType.TinyBlob, 255, false, 0, 0, null, false, null, false);
            // Longtext is the only text type mapped to the core Clob type.
            Add("longtext", CoreDbType.Clob, MySqlDbType.LongText, 4294967295, true, 0, 0);
            Add("mediumtext", CoreDbType.MediumText, MySqlDbType.MediumText, 16777214, false, 0, 0);
            Add("text", CoreDbType.Text, MySqlDbType.Text, 65535, false, 0, 0);
            Add("tinytext", CoreDbType.TinyText, MySqlDbType.TinyText, 255, false, 0, 0);
            Add("mediumint unsigned", CoreDbType.UInt32, MySqlDbType.UInt32, 7, true, 0, 0);
            Add("mediumint", CoreDbType.Int32, MySqlDbType.Int32, 7, true, 0, 0);
            Add("set", CoreDbType.VarChar, MySqlDbType.Set, 0, false, 0, 0, null, false);
            Add("smallint unsigned", CoreDbType.UInt16, MySqlDbType.UInt16, 5, true, 0, 0);
            Add("smallint", CoreDbType.Int16, MySqlDbType.Int16, 5, true, 0, 0);
            // Time keeps 6 in its digit argument and allows an optional precision of up to 6.
            var time = Add("time", CoreDbType.Time, MySqlDbType.Time, 6, true, 0, 0)[0];
            time.MaxLengthOrPrecision = 6;
            time.IsLengthOrPrecisionRequired = false;
            time.IsLengthOrPrecisionSupported = true;
            var timestamp = Add("timestamp", CoreDbType.DateTime, MySqlDbType.Timestamp, 0, true, 0, 0)[0];
            timestamp.MaxLengthOrPrecision = 6;
            timestamp.IsLengthOrPrecisionRequired = false;
            timestamp.IsLengthOrPrecisionSupported = true;
            timestamp.CanConvertTo = false;
            Add("tinyint", CoreDbType.Int8, MySqlDbType.Byte, 3, true, 0, 0);
            Add("tinyint unsigned", CoreDbType.UByte, MySqlDbType.UByte, 3, true, 0, 0);
            Add("binary", CoreDbType.Binary, MySqlDbType.Binary, 255, true, 0, 0);
            Add("varbinary", CoreDbType.VarBinary, MySqlDbType.VarBinary, 	65535, true, 0, 0);
            Add("varchar", CoreDbType.VarChar, MySqlDbType.VarChar, 65535, true, 0, 0);
            // Year values are carried as the core Int32 type.
            Add("year", CoreDbType.Int32, MySqlDbType.Year, 0, true, 0, 0);
        }

    }
}
