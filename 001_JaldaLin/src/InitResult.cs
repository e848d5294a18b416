/*
 * Immutable bundle of firmware version, Wi-Fi status, node status and API key, each set once by
 * the constructor and read through getters.
 */
using System;

namespace JaldaLin
{
    public class InitResult
    {
        public FirmwareVersion Version { get; }
        
        public wifi_status_for_app_t WifiStatus { get; }
        public node_status_for_app_t NodeStatus { get; }
        public string ApiKey { get; }

        public InitResult(FirmwareVersion version, wifi_status_for_app_t wifiStatus, node_status_for_app_t nodeStatus, string apiKey)
        {
            Version = version;
            WifiStatus = wifiStatus;
            NodeStatus = nodeStatus;
            ApiKey = apiKey;
        }
    }
}
