using System.Globalization;
using Cassandra;
using Selmerel.Core;

namespace Selmerel.NoSql;

/// <summary>
/// Maps CQL column types to the product's data types and back, and writes values as CQL literals.
/// </summary>
public static class CassandraTypeMapper
{
    /// <summary>
    /// The data type of a CQL type's values as the reader hands them on: whole numbers (tinyint, varint
    /// included) as Integer, time and inet as text, timestamp with its offset, uuid and timeuuid as Guid.
    /// </summary>
    public static DataType GetDataType(ColumnTypeCode typeCode)
    {
        return typeCode switch
        {
            ColumnTypeCode.Bigint or ColumnTypeCode.Counter or ColumnTypeCode.Int or ColumnTypeCode.SmallInt
                or ColumnTypeCode.TinyInt or ColumnTypeCode.Varint => DataType.Integer,
            ColumnTypeCode.Double or ColumnTypeCode.Float => DataType.Real,
            ColumnTypeCode.Decimal => DataType.Decimal,
            ColumnTypeCode.Boolean => DataType.Boolean,
            ColumnTypeCode.Date => DataType.Date,
            ColumnTypeCode.Timestamp => DataType.DateTimeWithOffset,
            ColumnTypeCode.Uuid or ColumnTypeCode.Timeuuid => DataType.Guid,
            ColumnTypeCode.Blob => DataType.ByteArray,
            _ => DataType.String
        };
    }

    /// <summary>
    /// Adds the names of the CQL types whose values have the data type; types without a case add nothing.
    /// </summary>
    public static void GetCassandraDataTypes(DataType dataType, List<string> listDbTypes)
    {
        switch (dataType)
        {
            case DataType.String:
                listDbTypes.Add(ColumnTypeCode.Text.ToString());
                listDbTypes.Add(ColumnTypeCode.Varchar.ToString());
                listDbTypes.Add(ColumnTypeCode.Ascii.ToString());
                listDbTypes.Add(ColumnTypeCode.Time.ToString());
                listDbTypes.Add(ColumnTypeCode.Inet.ToString());
                break;
            case DataType.Integer:
                listDbTypes.Add(ColumnTypeCode.Int.ToString());
                listDbTypes.Add(ColumnTypeCode.Bigint.ToString());
                listDbTypes.Add(ColumnTypeCode.SmallInt.ToString());
                listDbTypes.Add(ColumnTypeCode.TinyInt.ToString());
                listDbTypes.Add(ColumnTypeCode.Varint.ToString());
                listDbTypes.Add(ColumnTypeCode.Counter.ToString());
                break;
            case DataType.Real:
                listDbTypes.Add(ColumnTypeCode.Double.ToString());
                listDbTypes.Add(ColumnTypeCode.Float.ToString());
                break;
            case DataType.Decimal:
                listDbTypes.Add(ColumnTypeCode.Decimal.ToString());
                break;
            case DataType.Boolean:
                listDbTypes.Add(ColumnTypeCode.Boolean.ToString());
                break;
            case DataType.Date:
                listDbTypes.Add(ColumnTypeCode.Date.ToString());
                break;
            case DataType.TimeStamp:
            case DataType.DateTimeWithOffset:
                listDbTypes.Add(ColumnTypeCode.Timestamp.ToString());
                break;
            case DataType.Guid:
                listDbTypes.Add(ColumnTypeCode.Uuid.ToString());
                listDbTypes.Add(ColumnTypeCode.Timeuuid.ToString());
                break;
            case DataType.ByteArray:
                listDbTypes.Add(ColumnTypeCode.Blob.ToString());
                break;
        }
    }

    /// <summary>
    /// The value as a CQL literal: numbers and booleans as written (invariant culture), uuids bare,
    /// blobs as 0x hex, dates as 'yyyy-MM-dd', timestamps as 'yyyy-MM-dd HH:mm:ss.fff+0000' in UTC,
    /// text quoted with embedded quotes doubled; null as null.
    /// </summary>
    public static string GetDatabaseString(object value, DataType dataType)
    {
        switch (value)
        {
            case null:
            case DBNull:
                return "null";
            case bool boolean:
                return boolean ? "true" : "false";
            case Guid guid:
                return guid.ToString();
            case byte[] bytes:
                return "0x" + Convert.ToHexString(bytes).ToLowerInvariant();
            case DateTimeOffset dateTimeOffset:
                return Quote(dataType == DataType.Date
                    ? dateTimeOffset.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)
                    : dateTimeOffset.UtcDateTime.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture) + "+0000");
            case DateTime dateTime:
                return Quote(dataType == DataType.Date
                    ? dateTime.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)
                    : ToUtc(dateTime).ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture) + "+0000");
            case string text:
                return Quote(text);
            case IFormattable formattable when dataType is DataType.Integer or DataType.Real or DataType.Decimal:
                return formattable.ToString(null, CultureInfo.InvariantCulture);
            default:
                return Quote(Convert.ToString(value, CultureInfo.InvariantCulture));
        }
    }

    private static DateTime ToUtc(DateTime dateTime)
    {
        return dateTime.Kind == DateTimeKind.Unspecified ? DateTime.SpecifyKind(dateTime, DateTimeKind.Utc) : dateTime.ToUniversalTime();
    }

    private static string Quote(string text)
    {
        return "'" + text.Replace("'", "''") + "'";
    }
}
