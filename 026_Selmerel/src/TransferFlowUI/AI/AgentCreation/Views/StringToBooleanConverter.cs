/*
 * Binding converter that gives true for a non-empty string. Null, an empty string and any
 * non-string value give false.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Selmerel.TransferFlowUI.AI.AgentCreation.Views;

public class StringToBooleanConverter : IValueConverter
{
    /// <summary>
    /// Shared instance; the converter keeps no state, so one object serves every binding.
    /// </summary>
    public static readonly StringToBooleanConverter Instance = new StringToBooleanConverter();

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return !string.IsNullOrEmpty(value as string);
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
