using System.Globalization;
namespace JaldaLin;

public class BoolInvertConverter : IValueConverter
{
    /// <summary>
    /// Throws if the value is not a bool.
    /// </summary>
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        => !(bool) value;

    /// <summary>
    /// Inverts the value back. Throws if the value is not a bool.
    /// </summary>
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        => !(bool) value;

    public object ProvideValue(IServiceProvider serviceProvider)
        => this;
}
