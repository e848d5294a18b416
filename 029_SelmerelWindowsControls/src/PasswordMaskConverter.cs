using Selmerel.Transfer;
using System.Globalization;
using System.Windows.Data;

namespace Selmerel.WindowsControls;

/// <summary>
/// Converts a password string into a masked value (e.g., "*****")
/// but only for fields with "Password" in their name.
/// </summary>
public class PasswordMaskConverter : IMultiValueConverter
{
    /// <summary>
    /// Converts the bound value into a masked string if the field hame vontains "Password".
    /// </summary>
    /// <param name="values">Array where [0] = current binding value, [1] = data context.</param>
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
        // Anything other than exactly two values with a string first is passed through unchanged.
        if (values.Length != 2 || values[0] is not string actualValue)
            return values[0];

         // applu masking only to fields named with "Password"
        if (values[1] is BaseField field && field.Name != null && field.Name.Contains("Password"))
        {
            // The mask keeps the length, so "secret" becomes "******".
            return new string('*', actualValue.Length);
        }

        return actualValue;
    }

    /// <summary>
    /// Converts back is not supported for this converter. No changes will be made when the value is updated in the UI.
    /// </summary>
    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        => new[] { value, Binding.DoNothing };
}
