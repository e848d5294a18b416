/*
 * Joins a bound sequence of strings into one text using Separator for a WPF binding, and splits
 * edited text back into a string array on the same separator. Null becomes an empty string, and
 * any other value falls back to ToString.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;

namespace Selmerel.TransferFlowUI;

public class ArrayToStringConverter : IValueConverter
{
    public string Separator { get; set; } = ", ";

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value == null)
        {
            return string.Empty;
        }

        if (value is IEnumerable<string> enumerable)
        {
            return string.Join(Separator, enumerable);
        }

        if (value is string[] array)
        {
            return string.Join(Separator, array);
        }

        return value.ToString();
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is not string str)
        {
            return null;
        }

        // Empty pieces are dropped, so with the default separator "a, , b" gives two entries, a
        // and b.
        return str.Split([Separator], StringSplitOptions.RemoveEmptyEntries);
    }
}
