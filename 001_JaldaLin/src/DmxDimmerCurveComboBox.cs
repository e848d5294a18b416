/*
 * Drop-down for choosing a DMX dimmer curve, with localized text for each curve and "--" for an
 * unset value.
 */
using Localization = JaldaLin.Localization;

namespace JaldaLin;

public class DmxDimmerCurveComboBox : TextComboBox<DmxDimmerCurve>
{
    public DmxDimmerCurveComboBox()
    {
        AutomationId = "dimmer_curve";
        // Data maps each curve to its display text. The NOT_SET entry lets the box show an unset
        // state.
        Data = new Dictionary<DmxDimmerCurve, string>
        {
            { DmxDimmerCurve.NOT_SET, "--" },
            { DmxDimmerCurve.FAST_0, Localization.Current.dmx_settings_dimmer_curve_fast},
            { DmxDimmerCurve.STANDARD_1, Localization.Current.dmx_settings_dimmer_curve_standard },
            { DmxDimmerCurve.HALOGEN_2, Localization.Current.dmx_settings_dimmer_curve_halogen },
            { DmxDimmerCurve.THEATER_3, Localization.Current.dmx_settings_dimmer_curve_theater },
            { DmxDimmerCurve.TV_4, Localization.Current.dmx_settings_dimmer_curve_tv }
        };
    }
}
