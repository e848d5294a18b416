/*
 * Simulates the bridge's Wi-Fi provisioning commands. It keeps an IP mode, address, netmask and
 * gateway that are set through hex payloads, issues one generated API key per app key, and answers
 * scan, beacon and config queries with fixed replies. SimulationBridgeServer offers each command
 * to OnCommandRequest before its own switch, and calls HasAppKey and CheckApiKey during login. The
 * keys issued by the connect command are therefore the ones a later APP_KEY/API_KEY login accepts.
 */
using Command = JaldaLin.Simulation.Command;

namespace JaldaLin;

internal class SimBridgeWebComponent : SimComponent
{
    #region private members and constants

    private const string TAG = "Simulation/SimBridgeWebComponent";

    private wifi_ip_mode_e _mode;
    private uint _address;
    private uint _netmask;
    private uint _gateway;

    /// <summary>
    /// Maps each app key sent with the connect command to the GUID string issued for it. Entries
    /// are never removed, so a key stays valid for the life of this object.
    /// </summary>
    private readonly Dictionary<string, string> _apiKeys;
 
    /// <summary>
    /// Swaps the byte order of a 32-bit value, e.g. 0x11223344 becomes 0x44332211.
    /// </summary>
    private static uint ReverseBytes(uint value)
    {
        return (value & 0x000000FFu) << 24 | (value & 0x0000FF00u) << 8 |
               (value & 0x00FF0000u) >> 8 | (value & 0xFF000000u) >> 24;
    }

    #endregion

    #region public SimBridgeWebComponent

    public SimBridgeWebComponent()
    {
        _mode = wifi_ip_mode_e.DHCP;
        _apiKeys = new Dictionary<string, string>();
    }

    public bool HasAppKey(string appKey)
    {
        return _apiKeys.ContainsKey(appKey);
    }

    /// <summary>
    /// Uses the indexer, so an app key that was never issued throws KeyNotFoundException and a null
    /// one throws ArgumentNullException; the login code in SimulationBridgeServer catches both.
    /// </summary>
    public bool CheckApiKey(string appKey, string apiKey)
    {
        return _apiKeys[appKey] == apiKey;
    }

    #endregion

    #region implementation of SimComponent

    public override async Task<object> OnCommandRequest(int param, string payload)
    {
        switch (param)
        {
            case Command.PRIV_NETWORK_WIFI_CONNECT:
                {
                    // The first connect for an app key stores a new GUID and later connects return
                    // the same one, so a client can reconnect with the key it already holds.
                    if (!_apiKeys.TryGetValue(payload, out var apiKey))
                    {
                        var guid = Guid.NewGuid();
                        apiKey = guid.ToString();
                        _apiKeys.Add(payload, apiKey);
                    }

                    return apiKey;
                }
            case Command.PRIV_NETWORK_WIFI_PROV_SET_MODE:
                {
                    var value = HexTypeConvert.ToByte(payload);
                    // 0xFF is a query: it returns the current mode as two hex digits instead of
                    // setting it.
                    if (value == 0xFF)
                    {
                        return ((int)_mode).ToString("X2");
                    }
                    
                    _mode = (wifi_ip_mode_e)value;
                    // Setters return an empty string rather than null, so the server stops at this
                    // component and still writes an empty element for the key.
                    return "";
                }

            case Command.PRIV_NETWORK_WIFI_PROV_SET_IP_ADDRESS:
                {
                    _address = HexTypeConvert.ToUInt32(payload);
                    return "";
                }

            case Command.PRIV_NETWORK_WIFI_PROV_SET_IP_NETMASK:
                {
                    _netmask = HexTypeConvert.ToUInt32(payload);
                    return "";
                }

            case Command.PRIV_NETWORK_WIFI_PROV_SET_IP_GATEWAY:
                {
                    _gateway = HexTypeConvert.ToUInt32(payload);
                    return "";
                }

            case Command.PRIV_NETWORK_WIFI_PROV_GET_NET_INFO_ACTIVE:
                {
                    var a = ReverseBytes(_address);
                    var m = ReverseBytes(_netmask);
                    var g = ReverseBytes(_gateway);
                    // Two hex digits of mode, then three 8-digit values in reversed byte order, 26
                    // characters in all.
                    return $"{(int)_mode:X2}{a:X8}{m:X8}{g:X8}";
                }

            case Command.PRIV_NETWORK_WIFI_PROV_SCAN_START:
                return "01010000010000C0A86409FFFFFF00C0A86401000000000000FF0001C8075A54455F322E34475F444D5452784800000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000";

            case Command.PRIV_NETWORK_WIFI_PROV_SCAN_GET_RESULT:
                // Waits 8 seconds before answering.
                await Task.Delay(8000);
                return
                    "04C1015A54455F322E34475F444D54527848000000000000000000000000000000000000BC075A54455F322E34475F366E4A586271000000000000000000000000000000000000B50B6F6C67610000000000000000000000000000000000000000000000000000000000AD045A54455F322E34475F4E454A7447625F5457494E00000000000000000000000000";

            case Command.PRIV_NETWORK_WIFI_PROV_GET_BEACON_INTERVAL:
                // Returned as an int, which the server writes as the decimal text 65535.
                return 0xFFFF;

            case Command.PRIV_NETWORK_WIFI_PROV_GET_CONFIG:
                return "0000000000000AC0A86409C0A86401FFFFFF000000000000000000000000000000";
        }

        // Null tells the server this component does not handle the command, so it moves on to the
        // next component and then to its own switch.
        return null;
    }

    #endregion

}
