using Selmerel.Content;
using Localization = JaldaLin.Localization;

namespace JaldaLin;

/// <summary>
/// Empty shows "--" when the fixture has not reported its failure behaviour.
/// </summary>
public class DmxFailureComboBox : TextComboBox<DmxFailure>
{
    public DmxFailureComboBox()
    {
        AutomationId = "dmx_failure";
        Data = new Dictionary<DmxFailure, string>
        {
            { DmxFailure.Empty, "--" },
            { DmxFailure.LastFrame, Localization.Current.dmx_settings_on_failure_hold },
            { DmxFailure.Emergency, Localization.Current.dmx_settings_on_failure_emergency_light },
            { DmxFailure.Blackout, Localization.Current.dmx_settings_on_failure_blackout },
            { DmxFailure.Standalone, Localization.Current.dmx_settings_on_failure_standalone }
        };
    }
}
