namespace JaldaLin
{
    /// <summary>
    /// The type byte that opens an ack body; each value has its ack_NNN_..._t layout in Protocol.cs.
    /// </summary>
    public enum sch_ack_type : byte
    {
        LSPROTO_ACK_GENERAL_INFO = 1,
        LSPROTO_ACK_LIGHT_NAME = 2,
        LSPROTO_ACK_BATTERY_INFO = 3,
        LSPROTO_ACK_BATTERY_NAME = 4,
        LSPROTO_ACK_SET_INFO = 13,
        LSPROTO_ACK_MORE_INFO = 14,
        LSPROTO_ACK_TAPPING_INFO = 15,
        LSPROTO_ACK_BROADCAST_INFO = 16,
        LSPROTO_ACK_MAIN_LIGHT_NAME = 17,
        LSPROTO_ACK_CRMX_METADATA = 18,
        LSPROTO_ACK_CRMX_UNIVERSE_NAME_LIST = 19,
        LSPROTO_ACK_CMD_RESULT = 200,
    }
}
