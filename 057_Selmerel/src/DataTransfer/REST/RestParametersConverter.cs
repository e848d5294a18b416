/*
 * Turns field or parameter values into formatted strings for REST calls, using the format set on
 * the field or parameter. TryConvert and TryConvertField work from a record field layout, and
 * TryConvertProperty works from parameter properties. Both paths call TryRestParameterConvert and
 * throw a RestParameterException naming the field and data type when it reports failure. When
 * there is no format or the value is null, the value passes through unchanged.
 */
using System;
using System.Globalization;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;

namespace Selmerel.DataTransfer.REST
{
    public static class RestParametersConverter
    {
        /// <summary>
        /// Try converts the current value to a compatible current value to use in Rest calls.   
        /// </summary>
        public static object TryConvert(this object currentValue, BaseField fieldLayout)
        {
            // Only record fields carry a format, so a null value or any other layout type returns
            // the value as it is.
            if (currentValue == null || fieldLayout is not RecordField recField) return currentValue;

            return TryConvertField(currentValue, recField);
        }

        public static object TryConvertField(object currentValue, RecordField recField)
        {
            var dateTimeFormat = recField.Format;

            // The format applies to every data type, not only to dates.
            if (string.IsNullOrWhiteSpace(dateTimeFormat) || currentValue == null) return currentValue;

            var isConverted = TryRestParameterConvert(currentValue, recField.DataType, dateTimeFormat, out var result);

            if (!isConverted)
                throw new RestParameterException(string.Format(
                    Messages.DataProvidedP0NotValidForTypeP1.Text,
                    recField.Name,
                    recField.DataType));

            return result;
        }

        public static object TryConvertProperty(this object currentValue, RestParameterProperties property)
        {
            if (string.IsNullOrWhiteSpace(property.Format) || currentValue == null) return currentValue;

            var isConverted = TryRestParameterConvert(currentValue, property.DataType, property.Format, out var result);

            if (!isConverted)
                throw new RestParameterException(string.Format(
                    Messages.DataProvidedP0NotValidForTypeP1.Text,
                    property.Name,
                    property.DataType));

            return result;
        }

        public static bool TryRestParameterConvert(object currentValue, DataType datatype, string format, out object result)
        {
            // Any exception during a conversion is caught and reported as false with the original
            // value as the result, which the callers turn into a RestParameterException.
            try
            {
                switch (datatype)
                {
                    case DataType.Integer:
                        long asLong = Convert.ToInt64(currentValue);
                        // The format is a .NET numeric format string, for example 42 with "D5"
                        // gives "00042".
                        result = asLong.ToString(format);

                        return true;

                    case DataType.Boolean:
                        result = FileField.FormatBoolean(ValueConverter.ConvertBoolean(currentValue.ToString()), format);

                        return true;
                    case DataType.Date:
                        DateTime asDateTime = Convert.ToDateTime(currentValue);
                        // Invariant formatting keeps separators and month names independent of the
                        // machine's locale.
                        result = asDateTime.ToString(format, DateTimeFormatInfo.InvariantInfo);

                        return true;
                    case DataType.Decimal:
                        decimal asDecimal = Convert.ToDecimal(currentValue);
                        // The invariant culture keeps the decimal separator the same whatever the
                        // machine's locale is.
                        result = asDecimal.ToString(format, NumberFormatInfo.InvariantInfo);

                        return true;
                    case DataType.DateTimeWithOffset:
                        // Parsing goes through ToString, so a value that is already a
                        // DateTimeOffset is turned into text and parsed back.
                        DateTimeOffset asDateTimeOffset = DateTimeOffset.Parse(currentValue.ToString());
                        result = asDateTimeOffset.ToString(format, DateTimeFormatInfo.InvariantInfo);

                        return true;
                    case DataType.Real:
                        var asDouble = Convert.ToDouble(currentValue);
                        // NaN and both zeros become 0, so NaN never reaches the output and -0.0
                        // does not print as "-0"; the NaN test comes first because Math.Sign
                        // throws on NaN.
                        asDouble = double.IsNaN(asDouble) || Math.Sign(asDouble) == 0 ? 0 : asDouble;
                        result = asDouble.ToString(format, NumberFormatInfo.InvariantInfo);

                        return true;

                    case DataType.BlobKey:
                        var value = currentValue as BlobKey;
                        // A BlobKey is replaced by the blob's contents as read by
                        // FileField.ReadBlob, and any other value is sent as its string; the
                        // format is not used here.
                        result = value != null ? FileField.ReadBlob(value) : currentValue.ToString();

                        return true;

                    case DataType.Time:
                        // Convert.ChangeType has no conversion from string to TimeSpan, so a
                        // string here throws and the value is reported as not converted.
                        var asTime = (TimeSpan)Convert.ChangeType(currentValue, typeof(TimeSpan));
                        result = asTime.ToString(format);

                        return true;
                    default:
                        // Other types go to the general converter with the type's system type; its
                        // result decides success, and on failure the original value is kept.
                        var isConverted = ValueConverter.TryConvertIncomingData(currentValue, datatype.GetSystemType(), format, out var valueConverted);
                        result = isConverted ? valueConverted : currentValue;

                        return isConverted;
                }
            }
            catch (Exception)
            {
                result = currentValue;
                return false;
            }
        }
    }
}
