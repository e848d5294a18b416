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

        Usb,

        /// <summary>
        /// Reached at the address read from a QR code, the bridge's identifier.
        /// </summary>
        QrCode,

        /// <summary>
        /// A link that carries commands in binary mode.
        /// </summary>
        Bin
    }
}
