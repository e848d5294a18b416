/*
 * Maps an external battery type to the file name of the image that shows it.
 */
namespace JaldaLin
{
    public class ExternalBatteryStateHelper_DELETE
    {
        public static string StateToImage(intext_batt_type_e type)
        {
            return type switch
            {
                intext_batt_type_e.INTEXT_BATT_TYPE_EMPTY => "ext_battery_empty.png",
                intext_batt_type_e.INTEXT_BATT_TYPE_LOW_POWER => "ext_battery_small.png",
                intext_batt_type_e.INTEXT_BATT_TYPE_HIGH_POWER => "ext_battery_large.png",

                _ => null
            };
        }
    }
}
