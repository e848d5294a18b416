/*
 * Text combo box that offers each intext_batt_mode_e value under a short fixed label.
 */
namespace JaldaLin;

public class BatteryModeComboBox : TextComboBox<intext_batt_mode_e>
{
    public BatteryModeComboBox()
    {
        AutomationId = "battery_mode";

        // UNDEFINED is shown as "--", so a light with no known battery mode still matches an entry
        // in the list.
        Data = new Dictionary<intext_batt_mode_e, string>
        {
            [intext_batt_mode_e.UNDEFINED] = "--",
            [intext_batt_mode_e.INTEXT_BATT_MODE_OFF] = "OFF",
            [intext_batt_mode_e.INTEXT_BATT_MODE_FIRST_INT] = "FIRST INT",
            [intext_batt_mode_e.INTEXT_BATT_MODE_FIRST_EXT] = "FIRST EXT",
            [intext_batt_mode_e.INTEXT_BATT_MODE_ONLY_EXT] = "ONLY EXT",
            [intext_batt_mode_e.INTEXT_BATT_MODE_ONLY_INT] = "ONLY INT"
        };
    }
}
