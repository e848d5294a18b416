/*
 * Binding converter that picks the extra line of text shown for a light. It first sets a default
 * from the light's input source. The sort of the shared light filter can then replace it, so the
 * text matches what the list is sorted by.
 */
using System.Globalization;
namespace JaldaLin;

public class LightToAdditionalInfoConverter : IValueConverter
{
    public object? Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is not ILight light) return null;

        string additionalInfo = string.Empty;
        var inputSelect = DmxInputSelect.FromInputSelectRaw(light.InputSelectRaw);
        // First sets a default from the input source: set names for app control (set codes), the
        // DMX address for wired DMX, and empty text otherwise.
        if (inputSelect.CurrentSource == DmxInputSelect.REMOTE)
        {
            additionalInfo = DataService.Instance.GetSetNamesString(light);
        }
        else if (inputSelect.CurrentSource == DmxInputSelect.XLR)
        {
            // The address is padded to three digits, so address 7 shows as "DMX: 007".
            additionalInfo = $"DMX: {light.DmxAddress:000}";
        }

        // Only the sorts listed below replace the default, and any other sort keeps it. For
        // example, a wired DMX light sorted by Runtime shows its minimum runtime text instead of
        // its DMX address.
        var sort = DataService.Instance.LightFilter.Sort;

        switch (sort)
        {
            case LightFilter.SortTypes.DMX:
                additionalInfo = $"DMX: {light.DmxAddress:000}";
                break;
            case LightFilter.SortTypes.DBM:
                additionalInfo = light.FormatDbmString();
                break;
            case LightFilter.SortTypes.Sets:
                additionalInfo = DataService.Instance.GetSetNamesString(light);
                break;
            case LightFilter.SortTypes.Runtime:
                additionalInfo = Localization.Current.sidebar_minimum_runtime + ": " + Runtime.GetString(light.Runtime);
                break;
            case LightFilter.SortTypes.FirwmareVersion:
                additionalInfo = "V" + FirmwareVersion.CreateFromVersionNumber(light.FirmwareVersionBuildNumber).VersionStringUser;
                break;
        }

        return additionalInfo;
    }

    public object? ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
