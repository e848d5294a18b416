using System.Runtime.InteropServices;

namespace JaldaLin
{
    /// <summary>
    /// One network of the bridge's Wi-Fi scan (param 2911), packed with no padding: signal
    /// strength, channel and SSID (32 + 1 bytes), 35 bytes in all. The reply is a count byte
    /// followed by that many of these.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct wifi_scan_result_for_app_t
    {
        public sbyte rssi;
        public byte channel;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 33)]
        public byte[] ssid;
    }
}
