using System.Threading.Tasks;

namespace JaldaLin;

/// <summary>
/// Wi-Fi setup steps the bridge screens share: the app key the app logs in with, choosing the
/// network the bridge joins, and the bridge's IP mode on that network.
/// </summary>
public static class Wifi
{
    private const string TAG = "Wifi/Wifi";

    /// <summary>
    /// Sent at login and in the init command; the bridge issues one API key per app key.
    /// </summary>
    public const string APP_KEY = "JaldaLin";

    /// <summary>
    /// With a null SSID the user picks one of the networks the bridge finds (or types one under
    /// "Other"); then the password is asked and both go to the bridge. A cancel at any step sends
    /// nothing.
    /// </summary>
    public static async Task ConfigureNetworkToConnect2(bool control, string? ssid = null)
    {
        Logger.Info(TAG, $"control:{control}, ssid:{ssid}");

        if (ssid == null)
        {
            var popup = new WifiNetworksPopup();
            if (await SelmerelNavigation.Current.ShowPopup(popup) != PopupResult.OK)
                return;

            ssid = popup.SelectedSsid;
            if (ssid == null)
            {
                ssid = await SelmerelNavigation.Current.DisplayPromptAsync("Wifi network", "Enter network name (SSID)");
                if (string.IsNullOrEmpty(ssid))
                    return;
            }
        }

        var password = await SelmerelNavigation.Current.DisplayPromptAsync(ssid, "Enter network password");
        if (password == null)
            return;

        WifiSender.SendSsidAndPasswordCommand2(control, ssid, password);
    }

    /// <summary>
    /// Lets the user pick the IP mode; the static mode asks for address, netmask and gateway,
    /// offering the current ones. A cancel sends nothing.
    /// </summary>
    public static async Task CurrentIpSetting(wifi_current_ip_setting_t current)
    {
        Logger.Info(TAG, $"ip_mode:{current.ip_mode}");

        var modes = new[] { WifiIpMode.DHCP, WifiIpMode.X2, WifiIpMode.X10, WifiIpMode.Static };
        var sheet = SelmerelNavigation.Current.CreateActionSheet()
            .SetTitle("IP mode")
            .AddCancel();
        foreach (var m in modes)
            sheet.AddItem(WifiTools.WebIpModeToString(m), null);

        var index = await sheet.Display();
        if (index < 0 || index >= modes.Length)
            return;

        var mode = modes[index];
        uint address = current.ip_address, netmask = current.netmask, gateway = current.gateway;

        if (mode == WifiIpMode.Static)
        {
            var text = await SelmerelNavigation.Current.DisplayPromptAsync("Static custom IP", "IP address", IpAddressConvert.UintToIP(address, false));
            if (text == null)
                return;
            address = IpAddressConvert.IptoUint(text, false);

            text = await SelmerelNavigation.Current.DisplayPromptAsync("Static custom IP", "Netmask", IpAddressConvert.UintToIP(netmask, false));
            if (text == null)
                return;
            netmask = IpAddressConvert.IptoUint(text, false);

            text = await SelmerelNavigation.Current.DisplayPromptAsync("Static custom IP", "Gateway", IpAddressConvert.UintToIP(gateway, false));
            if (text == null)
                return;
            gateway = IpAddressConvert.IptoUint(text, false);
        }

        WifiSender.SendCurrentIpSettingSet(mode, address, netmask, gateway);
    }
}
