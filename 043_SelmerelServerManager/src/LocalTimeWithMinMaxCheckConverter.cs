/*
 * Display-only WPF converter that turns a bound DateTime into local time through the
 * ToLocalTimeWithMinMaxCheck extension, passing any other value through unchanged.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Selmerel.Core;

namespace Selmerel.ServerManager;

public class LocalTimeWithMinMaxCheckConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is DateTime dateTime)
        {
            return ToLocalTimeWithMinMaxCheck(dateTime);
        }

        return value;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // Writing a value back from the target throws.
        throw new NotSupportedException();
    }
    
    private DateTime ToLocalTimeWithMinMaxCheck(DateTime dateTime)
    {
        return dateTime.ToLocalTimeWithMinMaxCheck();
    }
}
