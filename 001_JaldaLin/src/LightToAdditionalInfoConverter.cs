namespace JaldaLin;

public class LightToAdditionalInfoConverter : IValueConverter
{
    public object? Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // Anything that is not a light binds to null instead of text.
        if (value is not ILight light) return null;

        string additionalInfo = string.Empty;
        var inputSelect = DmxInputSelect.FromInputSelectRaw(light.InputSelectRaw);
        // First sets a default from the input source: set names for the set-code source, the DMX
        // address for the listed DMX states, and empty text otherwise.
        if (inputSelect.CurrentSource == DmxInputSelect_Source_Type.SetCodeSource)
        {
            additionalInfo = DataService.Instance.GetSetNamesString(light);
        }
        else if (inputSelect.CurrentSource == DmxInputSelect_Source_Type.Shorted
                 || inputSelect.CurrentSource == DmxInputSelect_Source_Type.Undefined
                 || inputSelect.CurrentSource == DmxInputSelect_Source_Type.Overload
                 || inputSelect.CurrentSource == DmxInputSelect_Source_Type.Connected)
        {
            // The address is padded to three digits, so 7 shows as "DMX: 007".
            additionalInfo = $"DMX: {light.DmxAddress:000}";
        }

        var sort = DataService.Instance.LightFilter.Sort;

        // A sort that has its own case replaces the default so the shown detail matches the sort
        // key. Any other sort keeps the input-source text.
        switch (sort)
        {
            case FilterLights_Sort.DmxAddress:
                additionalInfo = $"DMX: {light.DmxAddress:000}";
                break;
            case FilterLights_Sort.Dbm:
                additionalInfo = light.FormatDbmString();
                break;
            case FilterLights_Sort.SetCode:
                additionalInfo = DataService.Instance.GetSetNamesString(light);
                break;
            case FilterLights_Sort.MinimumRuntime:
                additionalInfo = Localization.Current.sidebar_minimum_runtime + ": " + Runtime.GetString(light.Runtime);
                break;
            case FilterLights_Sort.Firmware:
                additionalInfo = "V" + FirmwareVersion.CreateFromVersionNumber(light.FirmwareVersionBuildNumber).VersionStringUser;
                break;
        }

        return additionalInfo;
    }

    public object? ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // Display only; binding back from the text is not supported.
        throw new NotImplementedException();
    }
}
