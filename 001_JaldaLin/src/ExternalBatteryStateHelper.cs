namespace JaldaLin;

public class ExternalBatteryStateHelper
{
    public static string? StateToImage(intext_batt_type_e type)
    {
        // Battery states other than the three listed return null, so no image is shown.
        return type switch
        {
            intext_batt_type_e.Empty => "ext_battery_empty.png",
            intext_batt_type_e.HeavilyUsed => "ext_battery_small.png",
            intext_batt_type_e.Full => "ext_battery_large.png",
            _ => null,
        };
    }
}
