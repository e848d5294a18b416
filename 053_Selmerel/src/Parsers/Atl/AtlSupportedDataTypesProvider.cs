using Selmerel.Core;

namespace Selmerel.Parsers.Atl;

/// <summary>
/// Maps engine data types to the upper-case type names used in scripts.
/// </summary>
public static class AtlSupportedDataTypesProvider
{
    private static readonly IDictionary<DataType, string> SupportedDataTypes = new Dictionary<DataType, string>
    {
        { DataType.Blob64, "Base64" },
        { DataType.Boolean, "Boolean" },
        { DataType.Binary, "ByteArray" },
        { DataType.Date, "Date" },
        { DataType.DateTimeOffset, "DateTimeWithOffset" },
        { DataType.Decimal, "Decimal" },
        { DataType.DateTime, "TimeStamp" },
        { DataType.Guid, "Guid" },
        { DataType.Image, "Image" },
        { DataType.Integer, "Integer" },
        { DataType.Float, "Real" },
        { DataType.String, "String" },
        { DataType.Time, "TimeSpan" }
    };

    public static string GetDataTypeName(DataType dataType)
    {
        if (SupportedDataTypes.TryGetValue(dataType, out var name))
        {
            // Names are returned in upper case, for example DataType.DateTime gives TIMESTAMP.
            return name.ToUpper();
        }

        // An unsupported type yields an empty string instead of throwing.
        return string.Empty;
    }
}
