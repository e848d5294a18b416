using System.Globalization;
using System.Windows.Data;

namespace Selmerel.WindowsControls;

/// <summary>
/// Converts expression value from null to "NULL"
/// </summary>
public class NullValueConverter : IValueConverter
{
    /// <summary>
    /// Display null value as NULL
    /// </summary>
    public bool DisplayNullValues { get; set; }

    /// <summary>
    /// Convert one object type to other
    /// </summary>
    /// <returns>A converted object</returns>
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // Only a null reference is replaced; DBNull and empty strings pass through unchanged.
        if (value == null)
            return DisplayNullValues ? "NULL" : "";

        return value;
    }

    /// <summary>
    /// Convert other object type to existing type
    /// </summary>
    /// <returns>A converted object</returns>
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException("ConvertBack not supported.");
    }
}
