/*
 * Builds the fan control mode labels in a shared factory and uses them to fill a text combo box
 * keyed by fan_ctrl_mode_e.
 */
namespace JaldaLin;

public static class FanMode
        {
            /// <summary>
            /// Returns a new dictionary on each call, so each caller gets its own copy and changing
            /// one leaves the others unchanged.
            /// </summary>
            public static Dictionary<fan_ctrl_mode_e, string> CreateData()
            {
                return new Dictionary<fan_ctrl_mode_e, string>
                {
                    [fan_ctrl_mode_e.UNDEFINED] = "--",
                    [fan_ctrl_mode_e.FAN_CTRL_OFF] = "OFF",
                    [fan_ctrl_mode_e.FAN_CTRL_AUTO] = "AUTO",
                    [fan_ctrl_mode_e.FAN_CTRL_SLOW] = "SLOW",
                    [fan_ctrl_mode_e.FAN_CTRL_MED] = "MED",
                    [fan_ctrl_mode_e.FAN_CTRL_FAST] = "FAST"
                };
            }
        }

public class FanModeComboBox : TextComboBox<fan_ctrl_mode_e>
{
    public FanModeComboBox()
    {
        AutomationId = "fan_mode";
        // The entries come from the shared factory, so this box shows the same labels as any other
        // caller of FanMode.CreateData.
        Data = FanMode.CreateData();
    }
}
