/*
 * A type converter that turns a RestApiConnectInfo into its ToString text and reads a null or
 * empty string back as null. BaseConverter handles every other conversion.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using Selmerel.Core;

namespace Selmerel.SchedulerUI;

/// <summary>
/// Converter for RestApiConnectInfo, mostly for any display purposes.
/// </summary>
public class RestInfoConverter : BaseConverter
{
    public override Type DataType => typeof(RestApiConnectInfo);

    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
        // Only the conversion from RestApiConnectInfo to String is handled here. A null value or a
        // non-string destination falls through to the base.
        if (destinationType == typeof(String) && value is RestApiConnectInfo)
        {
            return ((RestApiConnectInfo)value).ToString();
        }

        return base.ConvertTo(context, culture, value, destinationType);
    }

    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
        if (value is string)
        {
            string sValue = (string)value;
            // An empty string becomes null before it reaches the base, while a non-empty string is
            // left to the base conversion.
            if (string.IsNullOrEmpty(sValue))
                return null;
        }

        return base.ConvertFrom(context, culture, value);
    }
}
