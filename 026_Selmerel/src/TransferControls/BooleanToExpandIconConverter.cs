/*
 * A WPF value converter that turns a bool into one of two icons held by the ToolboxWPF passed as
 * the converter parameter. True gives its expand field and false gives its collapse field.
 */
using System.Globalization;
using System.Windows.Data;

namespace Selmerel.TransferControls;

internal class BooleanToExpandIconConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is bool)
        {
            bool boolValue = (bool)value;
            var toolboxWpf = parameter as ToolboxWPF;

            if (toolboxWpf != null)
            {
                if (!boolValue)
                {
                    return toolboxWpf.collapse;
                }
                else
                {
                    return toolboxWpf.expand;
                }
            }
        }
        // A value that is not a bool, or a parameter that is not a ToolboxWPF, returns null.
        return null;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
