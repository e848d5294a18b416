using Selmerel.Localization;
using System.Globalization;

namespace Selmerel.Core;

/// <summary>
/// Converts incoming values (mostly text read from files, databases and requests) to the .NET type a
/// field or element holds. Text is read with the culture set by SetPreservedCulture, else the current
/// culture, unless a format is given.
/// </summary>
public static class ValueConverter
{
    private static readonly HashSet<string> TrueTexts = new(StringComparer.OrdinalIgnoreCase) { "true", "t", "yes", "y", "on", "1" };
    private static readonly HashSet<string> FalseTexts = new(StringComparer.OrdinalIgnoreCase) { "false", "f", "no", "n", "off", "0" };

    private static CultureInfo _PreservedCulture;

    private static CultureInfo Culture => _PreservedCulture ?? CultureInfo.CurrentCulture;

    /// <summary>
    /// Keeps the culture in effect when a grid is built, so later conversions follow it even if the
    /// thread's culture changes.
    /// </summary>
    public static void SetPreservedCulture(CultureInfo culture)
    {
        _PreservedCulture = culture;
    }

    /// <summary>
    /// True for true, "true", "t", "yes", "y", "on" and any non-zero number; false for null, DBNull,
    /// false, "false", "f", "no", "n", "off" and zero. Other text throws a FormatException.
    /// </summary>
    public static bool ConvertBoolean(object value)
    {
        switch (value)
        {
            case null:
            case DBNull:
                return false;
            case bool boolean:
                return boolean;
            case string text:
                return ParseBoolean(text);
            case IConvertible convertible when IsNumeric(value.GetType()):
                return convertible.ToDouble(CultureInfo.InvariantCulture) != 0;
            default:
                return ParseBoolean(value.ToString());
        }
    }

    private static bool ParseBoolean(string text)
    {
        text = text?.Trim() ?? string.Empty;

        if (TrueTexts.Contains(text))
            return true;

        if (FalseTexts.Contains(text))
            return false;

        if (double.TryParse(text, NumberStyles.Float | NumberStyles.AllowThousands, Culture, out var number))
            return number != 0;

        throw new FormatException($"'{text}' is not a valid Boolean value.");
    }

    /// <summary>
    /// Converts the value to the type. Null and DBNull give null, and so does empty text for any type
    /// but string. The format, when given, reads dates and times exactly and writes IFormattable values
    /// to string. A value that cannot be converted throws.
    /// </summary>
    public static object ConvertIncomingData(object value, Type type, string format = null)
    {
        if (value == null || value is DBNull)
            return null;

        if (type == null)
            return value;

        type = Nullable.GetUnderlyingType(type) ?? type;

        if (type == typeof(string))
        {
            if (value is string s)
                return s;

            if (!string.IsNullOrEmpty(format) && value is IFormattable formattable)
                return formattable.ToString(format, Culture);

            return value is byte[] bytes ? Convert.ToBase64String(bytes) : Convert.ToString(value, Culture);
        }

        if (type == typeof(object) || type.IsInstanceOfType(value))
            return value;

        if (value is string text)
            return ConvertText(text, type, format);

        if (type == typeof(bool))
            return ConvertBoolean(value);

        if (type.IsEnum)
            return Enum.ToObject(type, value);

        if (type == typeof(DateTime) && value is DateTimeOffset dateTimeOffset)
            return dateTimeOffset.DateTime;

        if (type == typeof(DateTimeOffset) && value is DateTime dateTime)
            return new DateTimeOffset(dateTime);

        if (type == typeof(TimeSpan) && value is DateTime time)
            return time.TimeOfDay;

        if (type == typeof(Guid) && value is byte[] guidBytes)
            return new Guid(guidBytes);

        if (type == typeof(byte[]) && value is Guid guid)
            return guid.ToByteArray();

        if (IsNumeric(type) && value is bool flag)
            return Convert.ChangeType(flag ? 1 : 0, type, CultureInfo.InvariantCulture);

        return Convert.ChangeType(value, type, Culture);
    }

    private static object ConvertText(string text, Type type, string format)
    {
        if (string.IsNullOrWhiteSpace(text))
            return null;

        text = text.Trim();
        var culture = Culture;

        if (type == typeof(bool))
            return ParseBoolean(text);

        if (type == typeof(DateTime))
            return string.IsNullOrEmpty(format) ? DateTime.Parse(text, culture) : DateTime.ParseExact(text, format, culture);

        if (type == typeof(DateTimeOffset))
            return string.IsNullOrEmpty(format) ? DateTimeOffset.Parse(text, culture) : DateTimeOffset.ParseExact(text, format, culture);

        if (type == typeof(TimeSpan))
            return string.IsNullOrEmpty(format) ? TimeSpan.Parse(text, culture) : TimeSpan.ParseExact(text, format, culture);

        if (type == typeof(Guid))
            return Guid.Parse(text);

        if (type == typeof(byte[]))
            return Convert.FromBase64String(text);

        if (type == typeof(char))
            return text[0];

        if (type.IsEnum)
            return Enum.Parse(type, text, true);

        if (type == typeof(double) || type == typeof(float))
            return Convert.ChangeType(double.Parse(text, NumberStyles.Float | NumberStyles.AllowThousands, culture), type, culture);

        if (IsNumeric(type))
        {
            var number = decimal.Parse(text, NumberStyles.Number | NumberStyles.AllowExponent | NumberStyles.AllowCurrencySymbol, culture);

            // An integral type takes whole numbers only: "1.5" is no valid integer.
            if (type != typeof(decimal) && decimal.Truncate(number) != number)
                throw new FormatException($"'{text}' is not a valid {type.Name} value.");

            return Convert.ChangeType(number, type, culture);
        }

        return Convert.ChangeType(text, type, culture);
    }

    public static bool TryConvertIncomingData(object value, Type type, out object result)
    {
        return TryConvertIncomingData(value, type, null, out result);
    }

    /// <summary>
    /// As ConvertIncomingData, but a value that cannot be converted gives false and a null result.
    /// </summary>
    public static bool TryConvertIncomingData(object value, Type type, string format, out object result)
    {
        try
        {
            result = ConvertIncomingData(value, type, format);
            return true;
        }
        catch (Exception ex) when (ex is FormatException or InvalidCastException or OverflowException or ArgumentException or IndexOutOfRangeException)
        {
            result = null;
            return false;
        }
    }

    /// <summary>
    /// As ConvertIncomingData, but a value that cannot be converted gives the type's default (0, false,
    /// null for reference types).
    /// </summary>
    public static object ConvertOrDefault(object value, Type type, string format = null)
    {
        if (TryConvertIncomingData(value, type, format, out var result))
            return result;

        var targetType = type == null ? null : Nullable.GetUnderlyingType(type) ?? type;
        return targetType is { IsValueType: true } && Nullable.GetUnderlyingType(type) == null
            ? Activator.CreateInstance(targetType)
            : null;
    }

    /// <summary>
    /// True when the value converts to the type; null, DBNull and empty text are valid only when
    /// allowNull is set.
    /// </summary>
    public static bool IsValueValidForType(object value, Type type, bool allowNull = true)
    {
        if (value == null || value is DBNull || value is string { Length: 0 })
            return allowNull;

        return TryConvertIncomingData(value, type, out _);
    }

    /// <summary>
    /// The DataType that holds values of the named .NET type (e.g. "System.Int32" gives Integer);
    /// Unknown when the name names no known type.
    /// </summary>
    public static DataType GetDataTypeForNetTypeName(string netTypeName)
    {
        if (string.IsNullOrWhiteSpace(netTypeName))
            return DataType.Unknown;

        return Type.GetType(netTypeName.Trim(), false, true).GetDataTypeForNetType();
    }

    /// <summary>
    /// Converts the value to the .NET type that holds values of the data type (see GetSystemType).
    /// </summary>
    public static object ChangeType(object value, DataType dataType)
    {
        return ConvertIncomingData(value, dataType.GetSystemType());
    }

    /// <summary>
    /// Converts the value to the type, as ConvertIncomingData does.
    /// </summary>
    public static object ChangeType(object value, Type type)
    {
        return ConvertIncomingData(value, type);
    }

    private static readonly HashSet<DataType> NumericDataTypes =
    [
        DataType.Integer, DataType.Real, DataType.Decimal
    ];

    private static readonly HashSet<DataType> DateDataTypes =
    [
        DataType.Date, DataType.TimeStamp, DataType.DateTimeWithOffset, DataType.DateOnly
    ];

    /// <summary>
    /// True when a value of the source data type may be assigned to the destination: the same type,
    /// an unknown or any type on either side, text as the destination (every value has a text form) or
    /// the source (text is parsed into the destination type), numbers to numbers and dates to dates.
    /// </summary>
    public static bool IsConversionAllowed(DataType source, DataType destination)
    {
        if (source == destination || source is DataType.Unknown or DataType.Null or DataType.Any
            || destination is DataType.Unknown or DataType.Any or DataType.String)
            return true;

        if (NumericDataTypes.Contains(source) && NumericDataTypes.Contains(destination))
            return true;

        if (DateDataTypes.Contains(source) && DateDataTypes.Contains(destination))
            return true;

        return source == DataType.String;
    }

    /// <summary>
    /// IsConversionAllowed for the data types that hold values of the .NET types; a null type counts
    /// as unknown.
    /// </summary>
    public static bool IsConversionAllowed(Type source, Type destination)
    {
        return IsConversionAllowed(source.GetDataTypeForNetType(), destination.GetDataTypeForNetType());
    }

    /// <summary>
    /// Turns a record delimiter as stored (a delimiter name such as "&lt;CR&gt;&lt;LF&gt;", or text with
    /// JSON escape sequences such as "\r\n" or "\t") into the characters it stands for. Other text,
    /// null and empty text come back unchanged.
    /// </summary>
    public static string ConvertRecordDelimiter(string recordDelimiter)
    {
        if (string.IsNullOrEmpty(recordDelimiter))
            return recordDelimiter;

        var names = Localizable.Delimiters;
        if (recordDelimiter == names.CrlfDelimiter)
            return "\r\n";
        if (recordDelimiter == names.CrDelimiter)
            return "\r";
        if (recordDelimiter == names.LfDelimiter)
            return "\n";
        if (recordDelimiter == names.TabDelimiter)
            return "\t";

        if (recordDelimiter.IndexOf('\\') < 0)
            return recordDelimiter;

        var result = new System.Text.StringBuilder(recordDelimiter.Length);
        for (int i = 0; i < recordDelimiter.Length; i++)
        {
            char c = recordDelimiter[i];
            if (c != '\\' || i == recordDelimiter.Length - 1)
            {
                result.Append(c);
                continue;
            }

            char next = recordDelimiter[i + 1];
            switch (next)
            {
                case 'r': result.Append('\r'); i++; break;
                case 'n': result.Append('\n'); i++; break;
                case 't': result.Append('\t'); i++; break;
                case 'f': result.Append('\f'); i++; break;
                case 'b': result.Append('\b'); i++; break;
                case '\\': result.Append('\\'); i++; break;
                case '/': result.Append('/'); i++; break;
                case '"': result.Append('"'); i++; break;
                case 'u' when i + 5 < recordDelimiter.Length
                              && int.TryParse(recordDelimiter.AsSpan(i + 2, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var code):
                    result.Append((char)code);
                    i += 5;
                    break;
                default: result.Append(c); break;
            }
        }

        return result.ToString();
    }

    /// <summary>
    /// True when the value converts to the .NET type of the data type (see IsValueValidForType).
    /// </summary>
    public static bool IsDataValidForType(object value, DataType dataType)
    {
        return IsValueValidForType(value, dataType.GetSystemType());
    }

    /// <summary>
    /// Compares two values: null and DBNull equal each other, text compares with or without case, and a
    /// value of another type is converted to the left value's type before comparing.
    /// </summary>
    public static bool AreValuesEqual(object left, object right, bool caseSensitive)
    {
        bool leftNull = left == null || left is DBNull;
        bool rightNull = right == null || right is DBNull;
        if (leftNull || rightNull)
            return leftNull && rightNull;

        if (left is string leftText && right is string rightText)
            return string.Equals(leftText, rightText, caseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase);

        if (left.Equals(right))
            return true;

        if (left.GetType() != right.GetType() && TryConvertIncomingData(right, left.GetType(), out var converted))
        {
            if (left is string text && converted is string convertedText)
                return string.Equals(text, convertedText, caseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase);
            return left.Equals(converted);
        }

        return false;
    }

    private static bool IsNumeric(Type type)
    {
        switch (Type.GetTypeCode(type))
        {
            case TypeCode.Byte:
            case TypeCode.SByte:
            case TypeCode.Int16:
            case TypeCode.UInt16:
            case TypeCode.Int32:
            case TypeCode.UInt32:
            case TypeCode.Int64:
            case TypeCode.UInt64:
            case TypeCode.Single:
            case TypeCode.Double:
            case TypeCode.Decimal:
                return !type.IsEnum;
            default:
                return false;
        }
    }
}
