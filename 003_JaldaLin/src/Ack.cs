/*
 * Integer codes kept as constants, each name ending in its own value. The values fall in the
 * groups 1–4, 13–16, 17–19 and 200, with gaps left between them.
 */
namespace JaldaLin
{
    public class Ack
    {
        public const int GENERAL_INFO_001 = 1;
        public const int LIGHT_NAME_002 = 2;
        public const int BATT_INFO_003 = 3;
        public const int BATTERY_NAME_004 = 4;

        public const int SET_INFO_013 = 13;
        public const int MORE_INFO_014 = 14;
        public const int TAPPING_INFO_015 = 15;
        public const int BROADCAST_INFO_016 = 16;

        public const int LOCKED_LIGHT_NAME_17 = 17;

        public const int CRMX_METADATA_18 = 18;
        public const int CRMX_UNIVERSE_NAME_LIST_19 = 19;

        public const int CMD_RESULT_200 = 200;
    }

}
