using System;
using System.ComponentModel;
using System.Globalization;

namespace Selmerel.SchedulerUI;

/// <summary>
/// Converter of a connection parameter value for display: a value of DataType shows as its text,
/// an empty string converts to null.
/// </summary>
public abstract class BaseConverter : TypeConverter
{
    public abstract Type DataType { get; }

    public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
    {
        return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
    }

    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
    {
        return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
    }

    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
        if (destinationType == typeof(string) && value != null && DataType.IsInstanceOfType(value))
        {
            return value.ToString();
        }

        return base.ConvertTo(context, culture, value, destinationType);
    }

    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
        if (value is string sValue && string.IsNullOrEmpty(sValue))
        {
            return null;
        }

        return base.ConvertFrom(context, culture, value);
    }
}
