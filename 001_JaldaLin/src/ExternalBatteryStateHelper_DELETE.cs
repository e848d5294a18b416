namespace JaldaLin
{
    public class ExternalBatteryStateHelper_DELETE
    {
        /// <summary>
        /// Maps a pack type to its icon file; types not listed give null, meaning no icon.
        /// </summary>
        public static string StateToImage(intext_batt_type_e type)
        {
            return type switch
            {
                intext_batt_type_e.REMOVED => "ext_battery_empty.png",
                intext_batt_type_e.P3_1400_44_228 => "ext_battery_small.png",
                intext_batt_type_e.P3_3600_66_220 => "ext_battery_large.png",

                _ => null
            };
        }
    }
}
