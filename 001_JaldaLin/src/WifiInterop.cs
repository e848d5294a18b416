using System.Runtime.InteropServices;

namespace JaldaLin;

public static class WifiInterop
{
    /// <summary>
    /// Reads exactly as many bytes from the hex text as the struct's marshalled size, then lays
    /// them out field by field in declaration order.
    /// </summary>
    public static wifi_status_for_app_t ParseWifiStatus(string hex)
    {
        var size = Marshal.SizeOf<wifi_status_for_app_t>();
        var data = HexConvert.GetBytes(hex, 0, size);

        return SequentialStructParser.GetStruct<wifi_status_for_app_t>(data);
    }

    public static wifi_current_ip_setting_t ParseWifiCurrentIpSetting(string hex)
    {
        var size = Marshal.SizeOf<wifi_current_ip_setting_t>();
        var data = HexConvert.GetBytes(hex, 0, size);

        return SequentialStructParser.GetStruct<wifi_current_ip_setting_t>(data);
    }
}
