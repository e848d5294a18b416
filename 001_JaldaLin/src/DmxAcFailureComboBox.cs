namespace JaldaLin;

public class DmxAcFailureComboBox : TextComboBox<DmxAcFailure>
{
    public DmxAcFailureComboBox() : base()
    {
        AutomationId = "dmx_ac_failure";
        // Dash maps to the "--" placeholder; Undefined has no entry, so it cannot be picked.
        Data = new Dictionary<DmxAcFailure, string?>
        {
            { DmxAcFailure.Dash,            "--" },
            { DmxAcFailure.IgnoreCommands,  Localization.Current.dmx_settings_on_ac_failure_option_ignore },
            { DmxAcFailure.EmergencyLight,  Localization.Current.dmx_settings_on_failure_emergency_light },
            { DmxAcFailure.Blackout,        Localization.Current.dmx_settings_on_failure_blackout },
            { DmxAcFailure.PowerOff,        Localization.Current.dmx_settings_on_failure_power_off }
        };
    }
}
