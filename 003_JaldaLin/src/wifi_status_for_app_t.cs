using System.Runtime.InteropServices;

namespace JaldaLin
{
    /// <summary>
    /// The bridge's Wi-Fi status as it reports it (param 2909), packed with no padding. The
    /// layout follows the fields the app reads: configured mode, channel and 802.11 standard; the
    /// access point's address, SSID (32 + 1 bytes) and password (64 + 1 bytes); the station's
    /// link state, last error, RSSI, channel width, SSID and custom address settings. The order
    /// and sizes are inferred from the app, not taken from the firmware header, and must be
    /// checked against the firmware before the app reads a real bridge's status.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct wifi_status_for_app_t
    {
        //0
        public byte configured_mode;
        public byte wifi_channel;
        public byte wifi_standard;

        public uint ap_ip;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 33)]
        public byte[] ap_ssid;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 65)]
        public byte[] ap_password;

        public byte sta_is_connected;
        public wifi_sta_error_e sta_last_connection_error;
        public sbyte sta_rssi;
        public byte sta_is_40MHZ_channel;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 33)]
        public byte[] sta_ssid;
        public uint sta_ip_custom;
        public uint sta_ip_netmask;
        public uint sta_ip_custom_gateway;

        /// <summary>
        /// The modes the bridge is set to run (station, access point or both).
        /// </summary>
        public WifiMode GetConfiguredMode()
        {
            return (WifiMode)configured_mode;
        }
    }
}
