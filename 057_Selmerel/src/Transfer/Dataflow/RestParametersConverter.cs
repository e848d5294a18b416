/*
 * Formats parameter values into strings according to their data type and format string before they
 * go into a REST request; BuildUrl calls TryConvert for each URL parameter. The public entry
 * points return the value unchanged when there is no format or no value. Otherwise they delegate
 * to TryRestParameterConvert and throw RestParameterException when it reports failure.
 */
using Selmerel.Core;
using Selmerel.Localization;
using System;
using System.Globalization;
using DataType = Selmerel.Core.DataType;

namespace Selmerel.Transfer.Dataflow
{
    public class RestParametersConverter
    {
        public static object TryConvert(object currentValue, BaseField fieldLayout)
        {
            // A layout that is null or not a RecordField, and a null value, both pass the value
            // through unchanged.
            if (currentValue is null || !(fieldLayout is RecordField recField))
            {
                return currentValue;
            }

            return TryConvertField(currentValue, recField);
        }

        public static object TryConvertField(object currentValue, RecordField recField)
        {
            var format = recField.Format;

            // A blank format means no formatting, so values go out exactly as supplied.
            if (string.IsNullOrWhiteSpace(format) || currentValue == null)
            {
                return currentValue;
            }

            if (TryRestParameterConvert(currentValue, recField.DataType, format, out var output))
            {
                return output;
            }

            // The message carries the field name and its data type.
            throw new RestParameterException(string.Format(Localizable.Messages.DataProvidedP0NotValidForTypeP1.Text, recField.Name, recField.DataType));
        }

        /// <summary>
        /// Same flow as TryConvertField, but it reads the name, type and format from a parameter
        /// definition instead of a field.
        /// </summary>
        public static object TryConvertProperty(object currentValue, RestParameterProperties property)
        {
            if (string.IsNullOrWhiteSpace(property.Format) || currentValue == null)
            {
                return currentValue;
            }

            if (TryRestParameterConvert(currentValue, property.DataType, property.Format, out var output))
            {
                return output;
            }

            throw new RestParameterException(string.Format(Localizable.Messages.DataProvidedP0NotValidForTypeP1.Text, property.Name, property.DataType));
        }

        /// <summary>
        /// Each case yields a string, and any exception is caught and reported as false with the
        /// original value. Example: Integer 42 with format "D5" gives "00042".
        /// </summary>
        public static bool TryRestParameterConvert(object currentValue, DataType datatype, string format, out object result)
        {
            try
            {
                switch (datatype)
                {
                    case DataType.Integer:
                        {
                            var value = Convert.ToInt64(currentValue);
                            result = value.ToString(format);

                            return true;
                        }

                    case DataType.Boolean:
                        {
                            var value = ValueConverter.ConvertBoolean(currentValue.ToString());
                            result = FileField.FormatBoolean(value, format);

                            return true;
                        }

                    case DataType.Date:
                        {
                            // A string input is parsed with the current culture, but the output
                            // uses the invariant culture.
                            var value = Convert.ToDateTime(currentValue);
                            result = value.ToString(format, DateTimeFormatInfo.InvariantInfo);

                            return true;
                        }

                    case DataType.Real:
                        {
                            var value = Convert.ToDouble(currentValue);
                            // IsNaN is checked first because Math.Sign throws on NaN. Both NaN and
                            // -0.0 become 0, so format "F2" gives "0.00" rather than "NaN" or
                            // "-0.00".
                            value = double.IsNaN(value) || Math.Sign(value) == 0 ? 0 : value;
                            result = value.ToString(format, NumberFormatInfo.InvariantInfo);

                            return true;
                        }

                    case DataType.DateTimeWithOffset:
                        {
                            var value = DateTimeOffset.Parse(currentValue.ToString());
                            result = value.ToString(format, DateTimeFormatInfo.InvariantInfo);

                            return true;
                        }

                    case DataType.Blob:
                        {
                            // The format is ignored for blobs: a BlobKey is read through
                            // FileField.ReadBlob, and anything else uses ToString.
                            result = currentValue is BlobKey key
                                ? FileField.ReadBlob(key)
                                : currentValue.ToString();

                            return true;
                        }

                    case DataType.Time:
                        {
                            // Convert.ChangeType returns a TimeSpan input unchanged, but other
                            // inputs such as strings throw here and fall into the catch.
                            var value = (TimeSpan)Convert.ChangeType(currentValue, typeof(TimeSpan));
                            result = value.ToString(format);

                            return true;
                        }
                    default:
                        {
                            // For other types, success and output come entirely from
                            // ValueConverter's conversion to the matching system type.
                            var isConverted = ValueConverter.TryConvertIncomingData(currentValue, datatype.GetSystemType(), format, out var converted);
                            result = isConverted ? converted : currentValue;
                            return isConverted;
                        }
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
