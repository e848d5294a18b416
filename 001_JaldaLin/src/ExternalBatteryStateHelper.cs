/*
 * Maps an external battery type to the image file that shows it.
 */
namespace JaldaLin;

public class ExternalBatteryStateHelper
{
    public static string? StateToImage(intext_batt_type_e type)
    {
        // Any type other than the three listed gives null, so callers have to cope with a missing
        // image.
        return type switch
        {
            intext_batt_type_e.INTEXT_BATT_TYPE_EMPTY => "ext_battery_empty.png",
            intext_batt_type_e.INTEXT_BATT_TYPE_LOW_POWER => "ext_battery_small.png",
            intext_batt_type_e.INTEXT_BATT_TYPE_HIGH_POWER => "ext_battery_large.png",
            _ => null,
        };
    }
}
