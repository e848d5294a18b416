namespace Selmerel.Core;

/// <summary>
/// Methods taking a DataType receiver ignore its value unless they test it. They are extension
/// methods only for convenient calling.
/// </summary>
public static class DataTypeExtensionMethods
{
    /// <summary>
    ///     This is a static collection of all the suppported types in Selmerel system.
    /// </summary>
    public static readonly IReadOnlyList<DataType> AllTypes = new List<DataType>
    {
        DataType.Base64,
        DataType.Boolean,
        DataType.Date,
        DataType.DateTimeWithOffset,
        DataType.TimeSpan,
        DataType.TimeStamp,
        DataType.Integer,
        DataType.ByteArray,
        DataType.Image,
        DataType.Real,
        DataType.Decimal,
        DataType.String,
        DataType.Guid,
        DataType.Geography,
        DataType.Geometry,
        DataType.Vector,
        DataType.BVector,
        DataType.SVector,
        DataType.TsVector
    };

    public static DataType[] GetBaseTypes()
    {
        return
        [
            DataType.Integer,
            DataType.Real,
            DataType.Decimal,
            DataType.String,
            DataType.Boolean,
            DataType.Date,
            DataType.TimeSpan
        ];
    }

    /// <summary>
    ///     This methods returns all the available data types that can have a Database mapping
    /// </summary>
    /// <returns>The list of data types applicable to database</returns>
    public static IReadOnlyList<DataType> GetDbDataTypes(this DataType dataType) => AllTypes;

    /// <summary>
    ///     This methods returns all the available data types that can have a Layout Editor mapping
    /// </summary>
    /// <returns>The list of data types applicable to Layout</returns>
    public static IReadOnlyList<DataType> GetLayoutEditorDataTypes(this DataType dataType)
    {
        // This matches AllTypes without Geography, Geometry or any vector types.
        return new List<DataType>()
        {
            DataType.Base64,
            DataType.Boolean,
            DataType.Date,
            DataType.DateTimeWithOffset,
            DataType.TimeSpan,
            DataType.TimeStamp,
            DataType.Integer,
            DataType.ByteArray,
            DataType.Image,
            DataType.Real,
            DataType.Decimal,
            DataType.String,
            DataType.Guid
        };
    }

    /// <summary>
    ///     This methods returns all the available data types that can have a File Mapping
    /// </summary>
    /// <returns>The list of data types applicable to Flat/Document files</returns>
    public static IReadOnlyList<DataType> GetFileDataTypes(this DataType dataType)
    {
        // This holds the same members as AllTypes, in a different order.
        return new List<DataType>
        {
            DataType.Base64,
            DataType.Boolean,
            DataType.Date,
            DataType.TimeSpan,
            DataType.TimeStamp,
            DataType.Integer,
            DataType.Real,
            DataType.Decimal,
            DataType.String,
            DataType.Geography,
            DataType.Geometry,
            DataType.Guid,
            DataType.DateTimeWithOffset,
            DataType.Image,
            DataType.ByteArray,
            DataType.Vector,
            DataType.BVector,
            DataType.SVector,
            DataType.TsVector
        };
    }

    /// <summary>
    ///     This method returns a Boolean value indicate whether the data type is numeric or not.
    /// </summary>
    /// <returns>Whether the type is numeric</returns>
    public static bool IsNumeric(this DataType dataType) =>
        dataType is DataType.Integer or DataType.Real or DataType.Decimal;

    /// <summary>
    ///     This method returns a Boolean value indicate whether the data type should be right-aligned or not.
    /// </summary>
    /// <returns>Whether the type should be right-aligned</returns>
    public static bool IsRightAligned(this DataType dataType) =>
        dataType.IsNumeric() || dataType is DataType.Date or DataType.TimeSpan;

    /// <summary>
    ///     This method returns the larger data type between two given numeric data types.
    /// </summary>
    /// <returns>Larger of the two data types given</returns>
    public static DataType GetLargerType(this DataType dataType1, DataType dataType2)
    {
        // A non-numeric input gives Unknown rather than throwing.
        if (!dataType1.IsNumeric() || !dataType2.IsNumeric())
        {
            return DataType.Unknown;
        }

        // This relies on the enum's underlying values increasing with the widening of the numeric
        // type.
        return (DataType)Math.Max((int)dataType1, (int)dataType2);
    }

    /// <summary>
    ///     This method returns a Boolean value indicate whether the data type is one of the .Net value types or not.
    /// </summary>
    /// <returns>Whether the type is a value type</returns>
    public static bool IsValueType(this DataType dataType) => dataType.IsNumeric() ||
                                                              dataType is DataType.Boolean or DataType.String
                                                                  or DataType.TimeSpan;

    /// <summary>
    ///     This method returns a Boolean value indicate whether the data type is valid rule type or not.
    /// </summary>
    /// <returns>Returns whether current type is a valid rule type</returns>
    public static bool IsValidRuleType(this DataType type) =>
        type is DataType.Integer or DataType.Real or DataType.Date or DataType.Decimal or DataType.Boolean
            or DataType.String;

    /// <summary>
    ///     This method returns the supported data types for Edi Schema Generator
    /// </summary>
    /// <returns>All data types supported by EDI generation</returns>
    public static List<DataType> GetEdiDataTypes(this DataType dataType)
    {
        const int count = 7;
        return new List<DataType>(count)
        {
            DataType.Integer,
            DataType.Real,
            DataType.Decimal,
            DataType.String,
            DataType.Boolean,
            DataType.Date,
            DataType.TimeSpan
        };
    }

    /// <summary>
    ///     This method returns a boolean indicating whether the given data type can be used for
    ///     group by operations or not
    /// </summary>
    /// <returns>Returns whether or not the datatype supports group by operations</returns>
    public static bool SupportsGroupBy(this DataType dataType) =>
        dataType is DataType.Integer or DataType.String or DataType.Date or DataType.Boolean
            or DataType.DateTimeWithOffset;

    /// <summary>
    ///     This method returns all base types as string
    /// </summary>
    /// <returns>Returns all the base type names</returns>
    public static string[] GetBaseTypeNames(this DataType dataType)
    {
        return
        [
            DataType.Integer.ToString(),
            DataType.Real.ToString(),
            DataType.Decimal.ToString(),
            DataType.String.ToString(),
            DataType.Boolean.ToString(),
            DataType.Date.ToString(),
            DataType.TimeSpan.ToString()
        ];
    }

    /// <summary>
    ///     This method returns whether the given data type can contain spaces in its value or not.
    /// </summary>
    /// <returns>Returns whether this data type allows white spaces</returns>
    public static bool AllowsSpaces(this DataType dataType)
    {
        // Numeric, Boolean and TimeStamp values allow no spaces. Every other type, including
        // Unknown, allows them.
        return !dataType.IsNumeric()
               && dataType != DataType.Boolean
               && dataType is not DataType.TimeStamp;
    }

    public static string FormatValueForXml(this DataType dataType, object value)
    {
        string formattedValue;
        switch (value)
        {
            case DateTime dtValue:
                // The "s" format gives the sortable ISO 8601 form with no time zone or fractional
                // seconds.
                formattedValue = dtValue.ToString("s");
                break;
            case bool blVal:
                // These lower-case literals match XML Schema boolean, unlike bool.ToString, which
                // gives "True" or "False".
                formattedValue = blVal ? "true" : "false";
                break;
            case byte[] byteArray:
                formattedValue = Convert.ToBase64String(byteArray);
                break;
            case null:
                // A null value is written as an empty string, so callers cannot tell it apart from
                // an empty text value.
                formattedValue = string.Empty;
                break;
            default:
                formattedValue = value.ToString();
                break;
        }

        return formattedValue;
    }

    /// <summary>
    /// This Conversion is set on an assumption that the siliently token and the datatype has the same name in CTD
    /// </summary>
    public static DataType ConvertToDataType(this string textDatatype)
    {
        // Enum.TryParse is case-sensitive here and also accepts numeric strings. An undefined
        // number would parse to a value outside the listed types.
        var success = Enum.TryParse(textDatatype, out DataType dataType);
        return success ? dataType : DataType.Unknown;
    }

    public static bool IsVectorType(this DataType dataType) =>
        dataType.IsEmbeddingVectorType() || dataType is DataType.TsVector or DataType.String;

    public static bool IsEmbeddingVectorType(this DataType dataType) =>
        dataType is (DataType.Image or DataType.Vector or DataType.BVector or DataType.SVector);
}
