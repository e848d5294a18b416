/*
 * Turns a parsed node status into user-facing text: per-protocol reception state, the network
 * address line, indicator mode and CRMX power. Status fields are read as flags, and any value
 * above zero counts as set.
 */
namespace JaldaLin;

public static class NodeTools
{
    public static string FormatArtnetStatus(bool enabled, node_status_for_app_t s)
    {
        if (!enabled)
            return "Art-Net is disabled";
        // Reception alone is not enough for the first message; the active flag must also be set,
        // otherwise the text says data is not being output.
        if (s.artnet_receiving > 0 && s.artnet_active > 0)
            return $"receiving data and outputting to CRMX/XLR";
        if (s.artnet_receiving > 0)
            return $"receiving data but not outputting";
        return "not receiving data";
    }
    
    public static string FormatSACNStatus(bool enabled, node_status_for_app_t s)
    {
        if (!enabled)
            return "sACN is disabled";
        if (s.sacn_receiving > 0 && s.sacn_active > 0)
            return $"receiving data and outputting to CRMX/XLR";
        if (s.sacn_receiving > 0)
            return $"receiving data but not outputting";
        return "not receiving data";
    }
    
    /// <summary>
    /// Returns an empty string unless Art-Net or sACN is enabled; otherwise ip and netmask are
    /// joined with a slash, followed by the gateway, each converted from a uint.
    /// </summary>
    public static string FormatAddress(node_status_for_app_t s)
    {
        // ip|netmask|gateway
        if (s.artnet_enabled > 0 || s.sacn_enabled > 0)
        {
            var ip1 = IpAddressConvert.UintToIP(s.ip);
            var ip2 = IpAddressConvert.UintToIP(s.netmask);
            var ip3 = IpAddressConvert.UintToIP(s.gateway);
            return $"IP address: {ip1}/{ip2}, gateway {ip3}";
        }

        return "";
    }
    
    public static string FormatIndicators(node_status_for_app_t s)
    {
        var state = s.indicators_identify > 0 ? "blinking" : "normal";
        return $"Indicators are in {state} mode.";
    }
    
    public static string FormatCrmxPower(node_status_for_app_t s)
    {
        return $"CRMX output power {s.crmx_rf_power} dBm.";
    }
}
