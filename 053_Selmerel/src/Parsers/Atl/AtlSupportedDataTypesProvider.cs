using Selmerel.Core;

namespace Selmerel.Parsers.Atl;

/// <summary>
/// Maps engine data types to the upper-case type names used in scripts. A type the engine holds
/// under two names (Binary and ByteArray, Time and TimeSpan) maps to the one script name.
/// </summary>
public static class AtlSupportedDataTypesProvider
{
    private static readonly IDictionary<DataType, string> SupportedDataTypes = new Dictionary<DataType, string>
    {
        { DataType.Base64, "Base64" },
        { DataType.Boolean, "Boolean" },
        { DataType.Binary, "ByteArray" },
        { DataType.ByteArray, "ByteArray" },
        { DataType.Date, "Date" },
        { DataType.DateTimeWithOffset, "DateTimeWithOffset" },
        { DataType.Decimal, "Decimal" },
        { DataType.TimeStamp, "TimeStamp" },
        { DataType.Guid, "Guid" },
        { DataType.Image, "Image" },
        { DataType.Integer, "Integer" },
        { DataType.Real, "Real" },
        { DataType.String, "String" },
        { DataType.Time, "TimeSpan" },
        { DataType.TimeSpan, "TimeSpan" }
    };

    public static string GetDataTypeName(DataType dataType)
    {
        if (SupportedDataTypes.TryGetValue(dataType, out var name))
        {
            // Names are returned in upper case, for example DataType.TimeStamp gives TIMESTAMP.
            return name.ToUpper();
        }

        // An unsupported type yields an empty string instead of throwing.
        return string.Empty;
    }
}
