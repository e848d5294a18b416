/*
 * WPF converter that shows a path's file name without its extension, so "C:\Data\orders.csv"
 * becomes "orders". Null gives an empty string, while non-strings and empty strings give their
 * ToString text. If path parsing throws, the full path is shown. ConvertBack throws, so bindings
 * must be one-way.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows.Data;

namespace Selmerel.TransferFlowUI.AI.AgentCreation.Converters
{
    public class FileNameConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is string fullPath && !string.IsNullOrEmpty(fullPath))
            {
                try
                {
                    return Path.GetFileNameWithoutExtension(fullPath);
                }
                catch
                {
                    return fullPath;
                }
            }
            return value?.ToString() ?? string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
