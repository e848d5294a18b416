namespace JaldaLin
{
    /// <summary>
    /// How the app reaches a bridge; Unknown is the default value 0.
    /// </summary>
    public enum BridgeConnectionMethod
    {
        Unknown,

        Bluetooth,

        Wifi_AP,

        Wifi_STA,

        Simulation,

        Usb
    }
}
