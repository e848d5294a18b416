namespace JaldaLin
{
    /// <summary>
    /// Bit flags that can be combined; bit 4 is not assigned, so ArtNet is 32, not 16.
    /// </summary>
    [System.Flags]
    public enum BridgeScanFlags
    {
        None = 0,

        Simulation = 1 << 0,

        PassControl = 1 << 1,

        Light = 1 << 2,

        Bluetooth = 1 << 3,

        ArtNet = 1 << 5,

        Usb = 1 << 6,

        WifiAccessPoint = 1 << 7,

        LunaCase = 1 << 8,
        BLE = 1 << 10,
        BT20 = 1 << 11,
        BLE20 = 1 << 12,
        Zk = 1 << 13,
        Pairing = 1 << 14,
        PureBluetooth = 1 << 15,
        PureZk = 1 << 16,
        /// <summary>
        /// The scan was asked for from the add-bridge page: with Bluetooth off it is aborted
        /// rather than run without the Bluetooth scanner.
        /// </summary>
        AddNewBridgePageRequired = 1 << 18
    }


}
