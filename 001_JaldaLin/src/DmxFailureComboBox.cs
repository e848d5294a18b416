/*
 * Drop-down for choosing what the fixture does when DMX fails, with localized text for each option
 * and "--" when unset.
 */
using Localization = JaldaLin.Localization;

namespace JaldaLin;

public class DmxFailureComboBox : TextComboBox<DmxFailure>
{
    public DmxFailureComboBox()
    {
        AutomationId = "dmx_failure";
        // Each key is a failure behavior and each value is its display text. NOT_SET is shown as
        // "--".
        Data = new Dictionary<DmxFailure, string>
        {
            { DmxFailure.NOT_SET, "--" },
            { DmxFailure.HOLD_0, Localization.Current.dmx_settings_on_failure_hold },
            { DmxFailure.EMERGENCYLIGHT_1, Localization.Current.dmx_settings_on_failure_emergency_light },
            { DmxFailure.BLACKOUT_2, Localization.Current.dmx_settings_on_failure_blackout },
            { DmxFailure.STANDALONE_3, Localization.Current.dmx_settings_on_failure_standalone }
        };
    }
}
