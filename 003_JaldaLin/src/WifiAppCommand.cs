namespace JaldaLin
{
    /// <summary>
    /// Codes of the bridge's Wi-Fi settings, as the app sends them (the same numbers as the
    /// WIFI_* constants of BoxCommandParam).
    /// </summary>
    public enum WifiAppCommand : ushort
    {
        WIFI_CMD_SETUP_COMMAND = BoxCommandParam.WIFI_CONTROL_2900,
        WIFI_CMD_SETUP_SSID = BoxCommandParam.WIFI_CLIENT_SSID_2901,
        WIFI_CMD_SETUP_PASSWORD = BoxCommandParam.WIFI_CLIENT_PASSWORD_2902,
        WIFI_CMD_SETUP_APP_KEY = BoxCommandParam.WIFI_QUERY_API_KEY_2903,
        WIFI_CMD_CURRENT_IP_SETTING_MODE = BoxCommandParam.WIFI_IP_MODE_2904,
        WIFI_CMD_CURRENT_IP_SETTING_ADDRESS = BoxCommandParam.WIFI_IP_STATIC_IP_2905,
        WIFI_CMD_CURRENT_IP_SETTING_NETMASK = BoxCommandParam.WIFI_IP_STATIC_NETMASK_2906,
        WIFI_CMD_CURRENT_IP_SETTING_GATEWAY = BoxCommandParam.WIFI_IP_STATIC_ROUTER_2907,
        WIFI_CMD_CURRENT_IP_SETTING_QUERY = BoxCommandParam.WIFI_CURENT_IP_SETTING_QUERY_2908,
        WIFI_CMD_SETUP_PROTOCOL = BoxCommandParam.WIFI_SET_PROTOCOL_2910,
        WIFI_CMD_GET_WIFI_LIST = BoxCommandParam.WIFI_GET_NETWORK_LIST_2911,
    }
}
