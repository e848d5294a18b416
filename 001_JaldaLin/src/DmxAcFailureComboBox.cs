/*
 * Combo box for picking a DmxAcFailure setting with localized labels. NOT_SET shows as "--", and
 * UNDEFINED has no entry, so it cannot be chosen.
 */
namespace JaldaLin;

public class DmxAcFailureComboBox : TextComboBox<DmxAcFailure>
{
    public DmxAcFailureComboBox() : base()
    {
        AutomationId = "dmx_ac_failure";
        Data = new Dictionary<DmxAcFailure, string?>
        {
            { DmxAcFailure.NOT_SET,            "--" },
            { DmxAcFailure.NO_ACTION_1,  Localization.Current.dmx_settings_on_ac_failure_option_ignore },
            { DmxAcFailure.EMERGENCY_LIGHT_0,  Localization.Current.dmx_settings_on_failure_emergency_light },
            { DmxAcFailure.BLACKOUT_2,        Localization.Current.dmx_settings_on_failure_blackout },
            { DmxAcFailure.POWER_OFF_3,        Localization.Current.dmx_settings_on_failure_power_off }
        };
    }
}
