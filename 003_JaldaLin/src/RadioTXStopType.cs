namespace JaldaLin
{
    /// <summary>
    /// Values sent with BoxCommandParam.STOP_TRANSMITTER. The firmware's numbering is not in the
    /// app; the disconnect stop is sent as 1.
    /// </summary>
    public enum RadioTXStopType
    {
        RADIO_TX_STOP_DISCONNECT = 1
    }
}
