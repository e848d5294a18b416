using Selmerel.Content;
using Localization = JaldaLin.Localization;

namespace JaldaLin;

/// <summary>
/// Empty maps to "--" so a fixture with no reported curve shows a placeholder.
/// </summary>
public class DmxDimmerCurveComboBox : TextComboBox<DmxDimmerCurve>
{
    public DmxDimmerCurveComboBox()
    {
        AutomationId = "dimmer_curve";
        Data = new Dictionary<DmxDimmerCurve, string>
        {
            { DmxDimmerCurve.Empty, "--" },
            { DmxDimmerCurve.Fast, Localization.Current.dmx_settings_dimmer_curve_fast},
            { DmxDimmerCurve.Standard, Localization.Current.dmx_settings_dimmer_curve_standard },
            { DmxDimmerCurve.Halogen, Localization.Current.dmx_settings_dimmer_curve_halogen },
            { DmxDimmerCurve.Theater, Localization.Current.dmx_settings_dimmer_curve_theater },
            { DmxDimmerCurve.Tv, Localization.Current.dmx_settings_dimmer_curve_tv }
        };
    }
}
