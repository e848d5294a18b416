namespace JaldaLin.Simulation;

/// <summary>
/// The simulated bridge's names for the command codes it answers. Each code is the number the app
/// sends for that request (see BoxCommandParam and WifiAppCommand), so a request from the app
/// reaches the matching case of the simulated bridge.
/// </summary>
internal static class Command
{
    public const int PRIV_DATA_RECEIVED_GET = BoxCommandParam.GET_ACKS_501;

    public const int PRIV_FIRMWARE_BROADCAST_PHASE_START = BoxCommandParam.BROADCAST_LAYERS_START_696;
    public const int PRIV_FIRMWARE_BROADCAST_PHASE_STATUS_GET = BoxCommandParam.BROADCAST_LAYERS_STATUS_697;
    public const int PRIV_FIRMWARE_BROADCAST_PHASE_DATA_RELAYED = BoxCommandParam.BROADCAST_LAYERS_DATA_698;
    public const int PRIV_FIRMWARE_BROADCAST_PHASE_STOP = BoxCommandParam.BROADCAST_LAYERS_STOP_699;

    public const int PRIV_FIRMWARE_BROADCAST_START = BoxCommandParam.BROADCAST_START_700;
    public const int PRIV_FIRMWARE_BROADCAST_STATUS_GET = BoxCommandParam.BROADCAST_STATUS_701;
    public const int PRIV_FIRMWARE_BROADCAST_DATA_RELAYED = BoxCommandParam.BROADCAST_DATA_702;
    public const int PRIV_FIRMWARE_BROADCAST_STOP = BoxCommandParam.BROADCAST_STOP_703;

    public const int PRIV_VERSION_GET_STATIC_SOFTWARE = BoxCommandParam.FWVERSION_1002;
    public const int PRIV_BATTERY_CHARGE_LEVEL_GET = BoxCommandParam.BATTERY_INFO_1004;

    public const int PRIV_FIRMWARE_UPDATE_TRANSFER_COMMIT = BoxCommandParam.FIRMWARE_UPDATE_3000;
    public const int PRIV_FIRMWARE_UPDATE_TRANSFER_STATUS_GET = BoxCommandParam.FIRMWARE_UPDATE_STATUS_3001;

    public const int PRIV_FORMAT_FLASH_START = BoxCommandParam.SERVICE_FORMAT;
    public const int PRIV_FILE_NAME = BoxCommandParam.SERVICE_SET_FILENAME;
    public const int PRIV_FILE_SIZE = BoxCommandParam.SERVICE_FILESIZE;
    public const int PRIV_APP_WRITE_DATA = BoxCommandParam.SERVICE_WRITE_FILE_CRC;

    public const int PRIV_NETWORK_WIFI_CONNECT = (int)WifiAppCommand.WIFI_CMD_SETUP_APP_KEY;
    public const int PRIV_NETWORK_WIFI_PROV_SET_MODE = (int)WifiAppCommand.WIFI_CMD_CURRENT_IP_SETTING_MODE;
    public const int PRIV_NETWORK_WIFI_PROV_SET_IP_ADDRESS = (int)WifiAppCommand.WIFI_CMD_CURRENT_IP_SETTING_ADDRESS;
    public const int PRIV_NETWORK_WIFI_PROV_SET_IP_NETMASK = (int)WifiAppCommand.WIFI_CMD_CURRENT_IP_SETTING_NETMASK;
    public const int PRIV_NETWORK_WIFI_PROV_SET_IP_GATEWAY = (int)WifiAppCommand.WIFI_CMD_CURRENT_IP_SETTING_GATEWAY;
    public const int PRIV_NETWORK_WIFI_PROV_GET_NET_INFO_ACTIVE = (int)WifiAppCommand.WIFI_CMD_CURRENT_IP_SETTING_QUERY;
    public const int PRIV_NETWORK_WIFI_PROV_SCAN_GET_RESULT = (int)WifiAppCommand.WIFI_CMD_GET_WIFI_LIST;

    // The app sends no request for the commands below; their firmware numbers are not in the app.
    // Negative codes keep them apart from every code the app sends, so these cases stay unreached.
    public const int PRIV_NETWORK_WIFI_PROV_SCAN_START = -2;
    public const int PRIV_NETWORK_WIFI_PROV_GET_BEACON_INTERVAL = -3;
    public const int PRIV_NETWORK_WIFI_PROV_GET_CONFIG = -4;
    public const int PRIV_NETWORK_WIFI_STA_SCAN_RESULT_GET = -5;
    public const int PRIV_DNS_LOOKUP_START = -6;
    public const int PRIV_DNS_LOOKUP_STATUS_GET = -7;
}
