using Selmerel.Core;

using System;
using System.Globalization;

namespace Selmerel.Transfer.UiSupport;

/// <summary>
/// Provides methods to help determine the core data type of some data.
/// </summary>
public static class DataTypeHelper
{
    /// <summary>
    /// Determines the most appropriate core data type for the specified data object.
    /// </summary>
    /// <param name="dataObj">The data object to determine the data type.</param>
    /// <returns>The most appropriate core data type for the specified data object.</returns>
    public static DataType GetDataType(object dataObj)
    {
        return GetDataType(dataObj, field: null);    // This returns string if the dataObj is null.
    }

    /// <summary>
    /// Determines the most appropriate core data type for the specified data object.
    /// </summary>
    /// <param name="dataObj">The data object to determine the data type.</param>
    /// <returns>The most appropriate core data type for the specified data object.</returns>
    internal static DataType GetDataType(object dataObj, BaseField field)
    {
        // Sometimes data objects are *not* of the type its display value (string)
        // suggests. E.g. dates are often numbers in certain user cultures, so attempting
        // a direct cast fails and we need to parse it manually.
        string data = dataObj?.ToString().Trim() ?? string.Empty;

        // Checks run from narrowest to widest: an integer string also parses as a real and "1" may
        // parse as a date in some cultures, so moving a check earlier changes the type reported.
        if (IsValidInteger(data, field))
        {
            return DataType.Integer;            
        }
        if (IsValidReal(data, field))
        {
            return DataType.Real;
        }
        if (IsValidDate(data))
        {
            return DataType.Date;
        }
        if (IsValidDateTimeOffset(data))
        {
            return DataType.DateTimeWithOffset;
        }
        if (IsValidBoolean(data))
        {
            return DataType.Boolean;
        }

        // Anything no check accepts, including the empty string produced for a null input, falls
        // through to String.
        return DataType.String;
    }

    /// <summary>
    /// Returns whether the value fits the given type and, as a side effect, widens the field's
    /// recorded max length, max numeric value and decimal places used later to size destination
    /// columns.
    /// </summary>
    internal static Boolean IsValueValidForDataType(Object value, DataType dataType, BaseField field)
    {
        // String values, the usual case for file sources, are parsed; with a null field, every
        // value goes through the non-string branch instead.
        if (value is string data && field != null)
        {
            // Store the max length (used for generating destination table field data types)
            field.MaxFieldLengthInLayoutBuilding = Math.Max(data.Length, field.MaxFieldLengthInLayoutBuilding);

            // Passing String or Unknown as the target returns false here, even though any string
            // is a valid string.
            switch (dataType)
            {
                case DataType.Integer:
                    return IsValidInteger(data, field);

                case DataType.Real:
                    return IsValidReal(data, field);

                case DataType.Boolean:
                    return IsValidBoolean(data);

                case DataType.Date:
                    return IsValidDate(data);
                
                case DataType.DateTimeWithOffset:
                    return IsValidDateTimeOffset(data);
                
                default:
                    return false;
            }
        }
        else
        {
            // We got something that's not a string. This happens when you get data from IDatabaseReader.
            // We either cast it to a string and do what's above, or we map the object type to our data type
            // and check if they're equal.
            DataType newDataType = MapDataType(value.GetType());

            // Only an exact type match counts, so an Int32 value checked against Real returns
            // false.
            if (newDataType == dataType)
            {
                // Set max numeric value
                if ((dataType == DataType.Integer || dataType == DataType.Real) && field != null)
                {
                    // The absolute value is kept, so -500 and 500 both record 500 as the largest
                    // magnitude.
                    field.MaxNumericValueInLayoutBuilding = Math.Max(field.MaxNumericValueInLayoutBuilding, Math.Abs(ConvertToDouble(value)));
                }

                return true;
            }
        }

        return false;
    }

    private static Boolean IsValidBoolean(string data)
    {
        Boolean result = Boolean.TryParse(data, out _);
        return result;
    }

    private static Boolean IsValidDate(string data)
    {
        Boolean result = DateTime.TryParse(data, Common.CultureInfo, DateTimeStyles.None, out DateTime dateTime);

        // A parsed value carrying an offset or "Z" comes back as Local or Utc; rejecting it here
        // lets such values fall through to the DateTimeOffset check.
        if (dateTime.Kind != DateTimeKind.Unspecified)
        {
            return false;
        }

        return result;
    }

    private static Boolean IsValidDateTimeOffset(string data)
    {
        return DateTimeOffset.TryParse(data, Common.CultureInfo, DateTimeStyles.AllowWhiteSpaces, out _);
    }

    private static Boolean IsValidReal(String data, BaseField field = null)
    {
        // Exponent and decimal point are allowed here but not for integers, so "1e3" and "1.5"
        // become Real.
        const NumberStyles supportedNebersStylesForValidation =
            NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite |
            NumberStyles.AllowLeadingSign | NumberStyles.AllowTrailingSign |
            NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands |
            NumberStyles.AllowExponent | NumberStyles.AllowCurrencySymbol;

        Boolean result = Double.TryParse(data, supportedNebersStylesForValidation, Common.CultureInfo, out _);

        if (result && field != null)
        {
            // Decimal places are read from the original string, so "1.50" records two places where
            // the parsed double would show one.
            SetMaxValue(field, DataType.Real, data);
        }

        return result;
    }

    private static void SetMaxValue(BaseField field, DataType newValueDataType, object newValue)
    {
        if ((newValueDataType == DataType.Integer || newValueDataType == DataType.Real) && newValue != null)
        {
            double value = ConvertToDouble(newValue);

            field.MaxNumericValueInLayoutBuilding = Math.Max(field.MaxNumericValueInLayoutBuilding, Math.Abs(value));

            string stringValue = newValue.ToString();
            // The culture's decimal separator is searched, so a value written with a decimal comma
            // records its decimal places too.
            int dot = stringValue.IndexOf(Common.CultureInfo.NumberFormat.NumberDecimalSeparator, JaldaLinContext.Comparers.CaseSensitiveStringComparison);
            // A trailing dot such as "5." has no digits after it and records nothing.
            if (dot >= 0 && dot < stringValue.Length - 1)
            {
                int decimalPlaces = stringValue.Substring(dot + 1).Length;
                field.MaxDecimalPlacesInLayoutBuilding = Math.Max(field.MaxDecimalPlacesInLayoutBuilding, decimalPlaces);
            }
        }
    }

    private static double ConvertToDouble(Object newValue)
    {
        double num = 0;
        try
        {
            if (newValue != null)
            {
                // NumberStyles.Any with the current culture is used, unlike the validation parse;
                // a value that still fails to parse yields 0 and leaves the recorded maximum
                // unchanged.
                num = double.Parse(newValue.ToString(), NumberStyles.Any);
            }
        }
        catch (FormatException)
        {
        }

        return num;
    }

    internal static DataType MapDataType(Type type)
    {
        // Byte, UInt32, Char and similar type codes map to Unknown, so such values never match a
        // target type.
        return Type.GetTypeCode(type) switch
        {
            TypeCode.Int16 or TypeCode.Int32 or TypeCode.Int64 => DataType.Integer,
            TypeCode.Decimal or TypeCode.Double or TypeCode.Single => DataType.Real,
            TypeCode.DateTime => DataType.Date,
            TypeCode.Boolean => DataType.Boolean,
            TypeCode.String => DataType.String,
            _ => DataType.Unknown,
        };
    }

    private static Boolean IsValidInteger(String data, BaseField field = null)
    {
        const NumberStyles supportedNebersStylesForValidation =
            NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite |
            NumberStyles.AllowLeadingSign | NumberStyles.AllowTrailingSign |
            NumberStyles.AllowThousands | NumberStyles.AllowCurrencySymbol;

        Boolean result = Int64.TryParse(
            data, supportedNebersStylesForValidation, Common.CultureInfo, out Int64 newValue);

        if (result && field != null)
        {
            // Integers never go through SetMaxValue, so they do not touch the decimal places
            // count.
            field.MaxNumericValueInLayoutBuilding = Math.Max(field.MaxNumericValueInLayoutBuilding, Math.Abs(ConvertToDouble(newValue)));
        }

        return result;
    }
}
