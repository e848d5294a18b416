/*
 * Turns the Wi-Fi status structure into readable text for the access-point and station sides. The
 * string fields are decoded from ASCII, and the uint addresses are converted with
 * `IpAddressConvert`.
 */
using System.Text;

namespace JaldaLin
{
    public static class WifiTools
    {
        /// <summary>
        /// When `ap` is false, the status fields are not read at all. Otherwise the result has five
        /// lines: state, channel, IP, SSID and password.
        /// </summary>
        public static string FormatApStatus(bool ap, wifi_status_for_app_t status)
        {
            if (!ap)
            {
                return "Access point disabled";
            }

            var ip = IpAddressConvert.UintToIP(status.ap_ip);
            var ssid = InteropStringDecoder.DecodeString(Encoding.ASCII, status.ap_ssid);
            var pass = InteropStringDecoder.DecodeString(Encoding.ASCII, status.ap_password);
            return $"Access point enabled:\nCH:{status.wifi_channel}\nIP:{ip}\nSSID:{ssid}\nPASS:{pass}";
        }

        public static string FormatApIp(wifi_status_for_app_t status)
        {
            var ipResult = IpAddressConvert.UintToIP(status.ap_ip);
            return $"{ipResult}";
        }

        /// <summary>
        /// When `sta` is false, the result is the disabled message. A `sta_is_connected` value of
        /// zero or below counts as not connected; the text then shows the last error if there is
        /// one, or says it is still connecting. A connected station shows RSSI, channel, and 40 or
        /// 20 MHz, depending on whether `sta_is_40MHZ_channel` is positive.
        /// </summary>
        public static string FormatStaStatus(bool sta, wifi_status_for_app_t status)
        {
            var result = "Connection to SSID disabled";
            if (sta)
            {
                var ssidResult = InteropStringDecoder.DecodeString(Encoding.ASCII, status.sta_ssid);

                if (status.sta_is_connected <= 0)
                {
                    var error = status.sta_last_connection_error;
                    if (error != wifi_sta_error_e.WIFI_STA_ERROR_NONE)
                    {
                        result = $"Error connecting to SSID {ssidResult}:\n{error}";
                    }
                    else
                    {
                        result = "Connecting to SSID " + ssidResult;
                    }
                }
                else
                {
                    var mhz = status.sta_is_40MHZ_channel > 0 ? "40Mhz" : "20MHz";
                    result = $"Connected to SSID: {ssidResult} ({status.sta_rssi} dBm, CH {status.wifi_channel}, {mhz})";
                }
            }

            return result;
        }

        /// <summary>
        /// Uses the custom IP and gateway fields, together with the netmask, and gives all three
        /// the same second argument to `UintToIP`.
        /// </summary>
        public static string FormatStaIp(wifi_status_for_app_t status)
        {
            string ipResult;
            var ip = IpAddressConvert.UintToIP(status.sta_ip_custom, false);
            var gateway = IpAddressConvert.UintToIP(status.sta_ip_custom_gateway, false);
            var netmask = IpAddressConvert.UintToIP(status.sta_ip_netmask, false);
            ipResult = $"{ip}, gateway:{gateway}, netmask:{netmask}";

            return ipResult;
        }

        /// <summary>
        /// Any mode not listed here is shown as "---".
        /// </summary>
        public static string WebIpModeToString(WifiIpMode mode)
        {
            return mode switch
            {
                WifiIpMode.DHCP => "DHCP",
                WifiIpMode.X2 => "2.X",
                WifiIpMode.X10 => "10.X",
                WifiIpMode.Static => "Static custom IP",
                _ => "---"
            };
        }
    }
}
