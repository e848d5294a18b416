namespace JaldaLin;

public class BatteryModeComboBox : TextComboBox<intext_batt_mode_e>
{
    public BatteryModeComboBox()
    {
        AutomationId = "battery_mode";

        // The None entry shows "--" for a light whose mode is not set or not known.
        Data = new Dictionary<intext_batt_mode_e, string>
        {
            [intext_batt_mode_e.None] = "--",
            [intext_batt_mode_e.Off] = "OFF",
            [intext_batt_mode_e.FirstInternalBatteryThenExternalBattery] = "FIRST INT",
            [intext_batt_mode_e.FirstExternalBatteryThenInternalBattery] = "FIRST EXT",
            [intext_batt_mode_e.OnlyExternalBattery] = "ONLY EXT",
            [intext_batt_mode_e.OnlyInternalBattery] = "ONLY INT"
        };
    }
}
