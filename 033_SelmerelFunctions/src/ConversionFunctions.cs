using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Functions;

/// <summary>
/// This class provides functions which are employed
/// for performing data type conversions
/// </summary>
[RuleFunctionClass]
public static class ConversionFunctions
{
    /// <summary>
    /// Converts the specified value to its System.String equivalent.
    /// </summary>
    /// <param name="value">Value to convert</param>
    /// <returns>The string representation of the specified value. If value is null, null is returned</returns>
    [Function("Converts a value into string.", ReturnDescription = "Returns the string representation of the specified value. If value is null, null is returned.", PublishAsApi = true)]
    [Category("Conversion")]
    [Parameter("value", "Value to be converted")]
    public static string ToString(object value)
    {
        if(value == null)
            return null;

        // Uses the current culture of the calling thread, so the same number or date can produce
        // different text on different servers.
        return Convert.ToString(value);
    }

    /// <summary>
    /// Converts the specified date to its System.String equivalent using the current culture.
    /// </summary>
    /// <param name="value">Date to convert.</param>
    /// <returns>Returns a String that represents the specified date. If date is null, returns null</returns>
    [Function("Converts a date value into string using default culture.", ReturnDescription = "Returns a string that represents the specified date. If date is null, returns null.")]
    [Category("Conversion")]
    [Parameter("value", "Date to be converted")]
    public static string ToString(DateTime? value)
    {
        return value?.ToString(CultureInfo.CurrentCulture);
    }

    /// <summary>
    /// Converts the specified value to its System.String equivalent using the specified format.
    /// </summary>
    /// <param name="data">Value to convert</param>
    /// <param name="format">Output format of the value. This method accepts any Microsoft.Net format specification.</param>
    /// <returns>Returns a String representation of the specified value using specified format. Returns Null if the value is null.</returns>
    [Function("Converts a an value into string with given format.", ReturnDescription = "Returns string representation of the specified value. Returns null if value is null or format is invalid.")]
    [Category("Conversion")]
    [Parameter("value", "Value to be converted")]
    [Parameter("format", "Output format of the value. This method accepts any Microsoft.Net format specification.")]
    public static string ToString(object data, string format)
    {
        if(data == null)
            return null;

        // Integral types are widened to long first, so an int formatted with "N2" behaves exactly
        // like a long; byte, ushort and other integral types skip this branch and ignore the
        // format.
        if(data is long || data is int || data is short)
            return Convert.ToInt64(data).ToString(format);

        // A float is widened to double before formatting, so "R" or "G17" can show extra digits
        // that the float never had, for example 0.1f printing as 0.100000001490116.
        if(data is double || data is float)
            return Convert.ToDouble(data).ToString(format);

        if(data is decimal)
            return Convert.ToDecimal(data).ToString(format);

        if(data is DateTime)
        {
            var date = (DateTime)data;
            return date.ToString(format);
        }

        // Any type not listed above ignores the format and falls back to its own ToString, so the
        // format is silently dropped rather than rejected.
        return data.ToString();
    }

    /// <summary>
    /// Converts the specified string to valid date using specified formats.
    /// </summary>
    /// <param name="str">String to be converted.</param>
    /// <param name="formats">A set of up to ten date formats.</param>
    /// <returns>A date time value if the value was successfully parsed. Returns an error otherwise.</returns>
    [Function("Parses a date based on formats specified. This function successively applies specified formats and returns date time value if date was parsed using any of the specified formats.", ReturnDescription = "Returns a date time value if the value was successfully parsed. Otherwise returns an error.")]
    [Category("Conversion")]
    [Parameter("str", "String to be converted")]
    [Parameter("format", "A set of up to ten date formats.")]
    public static DateTime? ParseDate(DateFormats formats, string str)
    {
        if(string.IsNullOrWhiteSpace(str))
            return null;

        if(formats == null)
        {
            // With no formats given, a plain culture-sensitive parse is tried once and anything it
            // rejects becomes a function error rather than null.
            if(DateTime.TryParse(str,out var resultPlainParse))
                return resultPlainParse;
            throw new CPFunctionException(string.Format(Localizable.Messages.CouldNotParseP0DateValue.Text, str));
        }

        // Formats are tried in order from 1 to 10 and the first match wins, so an ambiguous input
        // such as "01/02/2024" takes the meaning of the earliest matching format.
        if(TryParse(formats.Format1, str, out var result))
            return result;

        if(TryParse(formats.Format2, str, out result))
            return result;

        if(TryParse(formats.Format3, str, out result))
            return result;

        if(TryParse(formats.Format4, str, out result))
            return result;

        if(TryParse(formats.Format5, str, out result))
            return result;

        if(TryParse(formats.Format6, str, out result))
            return result;

        if(TryParse(formats.Format7, str, out result))
            return result;

        if(TryParse(formats.Format8, str, out result))
            return result;

        if(TryParse(formats.Format9, str, out result))
            return result;

        if(TryParse(formats.Format10, str, out result))
            return result;

        // Reached only when every non-blank format failed; blank format slots are skipped, and a
        // set with all ten blank always ends here.
        throw new CPFunctionException(string.Format(Localizable.Messages.CouldNotParseP0DateValue.Text, str));
    }

    private static bool TryParse(string format, string str, out DateTime result)
    {
        // The out value is assigned before the early return so that callers always receive a
        // defined value, even when the format slot is empty.
        result = DateTime.MinValue;
        if(string.IsNullOrWhiteSpace(format))
            return false;

        // Exact matching with no styles means leading or trailing whitespace in str makes the
        // parse fail.
        return DateTime.TryParseExact(str, format, CultureInfo.CurrentCulture, DateTimeStyles.None, out result);
    }

    /// <summary>
    /// Converts the specified value to Int64 (Long) equivalent.
    /// </summary>
    /// <param name="value">Value to convert.</param>
    /// <returns>Returns an integer representing the specified value. Returns null if the value cannot be converted to integer.</returns>
    [Function("Converts a value into integer.", ReturnDescription = "Returns an integer representing the specified value. Returns null if the value cannot be converted to an integer.")]
    [Category("Conversion")]
    [Parameter("value", "Value to be converted")]
    public static long? ToInteger(object value)
    {
        // Only a truly empty string maps to null; a whitespace-only string goes on to parsing and
        // raises an error.
        if(value is null or string { Length: 0 })
            return null;
        
        if(value is string str)
        {
            // The text is parsed as a double and then rounded, so "2.5" becomes 2 and "3.5"
            // becomes 4 because Convert uses banker's rounding. Values beyond the long range throw
            // an overflow error instead of the function error.
            if(double.TryParse(str, NumberStyles.Any, CultureInfo.CurrentCulture, out var result))
                return Convert.ToInt64(result);
            throw new CPFunctionException(string.Format(Localizable.Messages.CouldNotConvertP0ToInteger.Text, str));
        }


        // Non-string values follow Convert rules, so a double is rounded the same way and
        // unsupported types throw InvalidCastException.
        return Convert.ToInt64(value);
    }

    /// <summary>
    /// Converts the hex value specified to Int64 (Long) equivalent.
    /// </summary>
    /// <param name="value">Value to convert.</param>
    /// <returns>Returns an integer representing the specified value. Returns null if the value cannot be converted to integer.</returns>
    [Function("Converts a hex value into integer.", ReturnDescription = "Returns an integer representing the specified value. Returns null if the value cannot be converted to an integer.")]
    [Category("Conversion")]
    [Parameter("value", "Value to be converted")]
    public static long? HexToInteger(string value)
    {
        if(string.IsNullOrWhiteSpace(value))
            return null;

        // HexNumber permits no "0x" prefix, so "0xFF" throws while "FF" yields 255. Sixteen digits
        // wrap into the sign bit, for example "FFFFFFFFFFFFFFFF" gives -1. Invalid text throws
        // FormatException, not the function error.
        return Convert.ToInt64(Int64.Parse(value, NumberStyles.HexNumber));
    }

    /// <summary>
    /// Converts the specified value to a real number.
    /// </summary>
    /// <param name="value">Value to convert.</param>
    /// <returns>Returns a real number representing the specified value. Returns null if the value cannot be converted to a real number.</returns>
    [Function("Converts a value into a real number.", ReturnDescription = "Returns a real number representing the specified value. Returns null if the value cannot be converted to a real number.")]
    [Category("Conversion")]
    [Parameter("value", "Value to be converted")]
    public static double? ToReal(object value)
    {
        if(value is null or string { Length: 0 })
            return null;

        if(value is string str)
        {
            // NumberStyles.Any accepts currency symbols, thousands separators and parentheses for
            // negatives, all according to the current culture.
            if(double.TryParse(str, NumberStyles.Any, CultureInfo.CurrentCulture, out var result))
                return result;
            throw new CPFunctionException(string.Format(Localizable.Messages.CouldNotConvertP0ToReal.Text, str));
        }

        return Convert.ToDouble(value);
    }

    /// <summary>
    /// Converts the specified value to a decimal number.
    /// </summary>
    /// <param name="value">Value to convert.</param>
    /// <returns>Returns a decimal representing the specified value. Returns null if the value cannot be converted to a real number.</returns>
    [Function("Converts a value into a decimal number.", ReturnDescription = "Returns a decimal representing the specified value. Returns null if the value cannot be converted to a real number.")]
    [Category("Conversion")]
    [Parameter("value", "Value to be converted")]
    public static decimal? ToDecimal(object value)
    {
        if(value is null or string { Length: 0 })
            return null;

        if(value is string str)
        {
            // Decimal parsing keeps scale exactly, so "1.50" round-trips without the binary
            // rounding that ToReal would introduce.
            if(decimal.TryParse(str, NumberStyles.Any, CultureInfo.CurrentCulture, out var result))
                return result;
            throw new CPFunctionException(string.Format(Localizable.Messages.CouldNotConvertP0ToDecimal.Text, str));
        }

        return Convert.ToDecimal(value);
    }


    /// <summary>
    /// Checks whether a given value represents an integer or a real number.
    /// </summary>
    /// <param name="value">Value to be checked.</param>
    /// <returns>Returns true if the value is numeric. Returns false otherwise.</returns>
    [Function("Checks whether a given value represents an integer or a real number.", ReturnDescription = "Returns true if the value is numeric. Returns false otherwise.")]
    [Category("Conversion")]
    [Category("Logical")]
    [Parameter("value", "Value to be checked")]
    public static bool IsNumeric(object value)
    {
        // A value counts as numeric if it passes the integer, decimal or float check, evaluated in
        // that order and stopping at the first success.
        var intType = DataType.Integer.GetSystemType();
        var realType = DataType.Decimal.GetSystemType();
        var floatType = DataType.Real.GetSystemType();
        return ValueConverter.IsValueValidForType(value, intType) || ValueConverter.IsValueValidForType(value, realType) || ValueConverter.IsValueValidForType(value, floatType);
    }

    /// <summary>
    /// Checks whether a given value represents an integer.
    /// </summary>
    /// <param name="value">Value to be checked.</param>
    /// <returns>Returns true if the specified value is an integer. Returns false otherwise.</returns>
    [Function("Checks whether a given value represents an integer.", ReturnDescription = "Returns true if the specified value is an integer. Returns false otherwise.")]
    [Category("Conversion")]
    [Category("Logical")]
    [Parameter("value", "Value to be checked")]
    public static bool IsInteger(object value)
    {
        var intType = DataType.Integer.GetSystemType();
        return ValueConverter.IsValueValidForType(value, intType);
    }

    /// <summary>
    /// Checks whether a given value represents a real number.
    /// </summary>
    /// <param name="value">Value to be checked.</param>
    /// <returns>Returns true if the specified value is a real number. Returns false otherwise.</returns>
    [Function("Checks whether a given value represents a real number.", ReturnDescription = "Returns true if the specified value is a real number. Returns false otherwise.")]
    [Category("Conversion")]
    [Category("Logical")]
    [Parameter("value", "Value to be checked")]
    public static bool IsRealNumber(object value)
    {
        // Only the decimal type is checked here, so a value accepted only as a float is numeric
        // yet not reported as a real number.
        var realType = DataType.Decimal.GetSystemType();
        return ValueConverter.IsValueValidForType(value, realType);
    }

    /// <summary>
    /// Checks whether the given value is a valid date time value.
    /// </summary>
    /// <param name="value">Value to be checked.</param>
    /// <returns>Returns true if the given value is a valid date time value. Returns false otherwise.</returns>
    [Function("Checks whether a given value represents valid date.", ReturnDescription = "Returns true if the given value represents a valid date time value. Otherwise returns false.")]
    [Category("Conversion")]
    [Category("Date Time")]
    [Category("Logical")]
    [Parameter("value", "Value to be checked")]
    public static bool IsDate(object value)
    {
        var dateType = DataType.Date.GetSystemType();
        return ValueConverter.IsValueValidForType(value, dateType);
    }

    /// <summary>
    /// Checks whether the given string conforms to the specified format.
    /// </summary>
    /// <param name="str">String to be checked.</param>
    /// <param name="format">Format for parsing the string. Any valid .Net date format.</param>
    /// <returns>Returns true if the specified string is a valid date in the given format. Return false otherwise.</returns>
    [Function("Checks whether a given value represents valid date in the given format.", ReturnDescription = "Returns true if the specified string is a valid date in the given format. Return false otherwise.")]
    [Category("Conversion")]
    [Category("Date Time")]
    [Category("Logical")]
    [Parameter("str", "Value to be checked")]
    [Parameter("format", "Format for parsing the string. Any valid .Net date format.")]
    public static bool IsDate(string str, string format)
    {
        // An empty input returns false before parsing; a null format still reaches TryParseExact.
        if(string.IsNullOrEmpty(str))
            return false;

        return DateTime.TryParseExact(str, format, CultureInfo.CurrentCulture, DateTimeStyles.None, out _);
    }

    [Function("Out Parameter Test")]
    [Category("Conversion")]
    public static bool TryParseDate(string str, out DateTime date)
    {		
        // Parses with the current culture and default styles, unlike IsDate which requires an
        // exact format.
        return DateTime.TryParse(str, out date);
    }

    /// <summary>
    /// Converts a string into md5 hash
    /// </summary>
    [Function("To MD5 hash")]
    [Category("Conversion")]
    public static string ToMd5Hash(string value)
    {
        if(string.IsNullOrEmpty(value))
            return null;

        using var md5 = MD5.Create();
        // ASCII encoding turns each non-ASCII character into '?', so different non-ASCII strings
        // of the same length hash identically.
        var inputBytes = Encoding.ASCII.GetBytes(value);
        var hashBytes = md5.ComputeHash(inputBytes);

        var sb = new StringBuilder();
        foreach (var t in hashBytes)
        {
            // "X2" produces two uppercase hex digits per byte, giving a 32-character uppercase
            // hash.
            sb.Append(t.ToString("X2"));
        }

        return sb.ToString();
    }

    /// <summary>
    /// Converts Meta Xml To Json
    /// </summary>
    [Function("Converts Meta Xml To Json", ReturnDescription = "Return Json from Meta.")]
    [Category("Conversion")]
    [Parameter("metaXml", "Meta Xml to be converted")]
    [Parameter("writeChildrenFieldAsArrays", "Metadata children can be represented as JSON arrays. Default is false.")]
    [Parameter("json", "Json from Meta.", UseForReturnType = true)]
    public static string MetaXmlToJson(string metaXml, bool writeChildrenFieldAsArrays = false)
    {
        try
        {
            // Any failure during conversion is rewrapped below so that rule callers only ever see
            // the function exception type.
            return DataContracts.MetaToJsonConverter.ConvertMetaXmlToJson(metaXml, writeChildrenFieldAsArrays);
        }
        catch (Exception e)
        {
            // Only the message is carried over; the original exception and its stack trace are not
            // attached as the inner exception.
            throw new CPFunctionException (e.Message);
        }
    }
}
