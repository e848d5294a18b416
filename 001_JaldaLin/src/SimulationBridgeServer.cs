/*
 * Simulates the bridge's command endpoint. ProcessRequest takes a raw request, gates it behind an
 * optional login, splits it into numbered key=value commands, routes each command and returns one
 * XML reply. Routing asks each component's OnCommandRequest in list order and falls back to a
 * switch that calls specific component methods. Login state lives in _isLoggedIn and _appKeyTemp
 * and is reset by OnConnect, while the components and their state, including issued API keys, last
 * as long as the server.
 */
using System.Collections;
using System.Diagnostics;
using System.Text;
using Command = JaldaLin.Simulation.Command;

namespace JaldaLin;

public class SimulationBridgeServer
{
    #region private members and constants

    private const string TAG = "Simulation/SimulationBridgeServer";

    private readonly SimLightsComponent _lights;
    private readonly SimLayersComponent _layers;
    private readonly SimFirmwareBroadcastComponent _firmwareBroadcast;
    private readonly SimBridgeUpdateComponent _bridgeUpdate;
    private readonly SimFirmwareUpdateLegacyComponent _firmwareUpdateLegacyComponent;
    private readonly SimBridgeWebComponent _simBridgeWebComponent;
    /// <summary>
    /// Order matters: OnCommandRequest returns the first non-null answer, so an earlier component
    /// shadows later ones and the switch.
    /// </summary>
    private readonly List<SimComponent> _components;
    private readonly bool _requiresLogin;

    #endregion

    #region public methods

    public SimulationBridgeServer(bool requiresLogin)
    {
        Logger.Info(TAG, $"requiresLogin:{requiresLogin}");
        _requiresLogin = requiresLogin;

        _lights = new SimLightsComponent();
        _layers = new SimLayersComponent();
        _firmwareBroadcast = new SimFirmwareBroadcastComponent();
        _bridgeUpdate = new SimBridgeUpdateComponent();
        _firmwareUpdateLegacyComponent = new SimFirmwareUpdateLegacyComponent();
        _simBridgeWebComponent = new SimBridgeWebComponent();
        
        _components = new List<SimComponent>
        {
            _lights,
            _layers,
            _firmwareBroadcast,
            _bridgeUpdate,
            _firmwareUpdateLegacyComponent,
            _simBridgeWebComponent
        };
    }

    public void OnConnect()
    {
        Logger.Info(TAG);
        // Only the login flag is reset; the components keep their state across connections.
        _isLoggedIn = false;
    }

    public void OnDisconnect()
    {
        Logger.Info(TAG);
    }
    
    #endregion

    #region private methods

    public async Task<string> ProcessRequest(byte[] bytes)
    {
        var requestString = Encoding.UTF8.GetString(bytes);

        // Without a required login, the first request logs in implicitly. With one, every request
        // is treated as a login attempt until one succeeds.
        if (!_isLoggedIn)
        {
            if (_requiresLogin)
            {
                return OnLoginRequest(requestString);
            }

            _isLoggedIn = true;
        }

        var strings = requestString.Split('&');

        var response = new Dictionary<string, object>();

        foreach (var s in strings)
        {
            var vals = s.Split('=');

            var sKey = vals[0];
            // Strips every "sh" and then every "s", so "sh12" and "s12" both give command 12,
            // while the original key names the XML element. A non-numeric key makes int.Parse
            // throw outside the try, which fails the whole request.
            var key = sKey.Replace("sh", "").Replace("s", "");
            var value = vals.Length > 1 ? vals[1] : null;
            var param = int.Parse(key);

            object v = null;

            try
            {
                v = await OnCommandRequest(param, value);
            }
            catch (Exception e)
            {
                // A failing command leaves v null, so it produces no element in the reply.
                Debugger.Break();
            }

            // For a repeated key the command still runs, but only the first result is written.
            if (!response.ContainsKey(sKey))
            {
                response.Add(sKey, v);
            }
        }
        
        var xml = CreateXml(response);
        // Each reply is delayed 100 ms after it is built.
        await Task.Delay(100);
        
        return xml;
    }

    /// <summary>
    /// Accepts APP_KEY=, API_KEY= or PIN=. An app key must already have been issued by the Wi-Fi
    /// connect command, which needs a logged-in session; it is remembered and answered with
    /// WELCOME. A following API_KEY is then checked against the key issued for it, and PIN succeeds
    /// only with 000000.
    /// </summary>
    private string OnLoginRequest(string request)
    {
        var v1 = request.StartsWith("PIN=");
        var v2 = request.StartsWith("API_KEY=");
        var v3 = request.StartsWith("APP_KEY=");

        Logger.Info(TAG, $"pin:{v1}, apiKey:{v2}, appKey:{v3}");

        var message = "PLEASE LOGIN Simulation 1.0";

        try
        {
            if (!v1 && !v2 && !v3)
            {
                // Other requests, and an API_KEY sent before any accepted APP_KEY (whose lookup
                // throws), end in the catch and return the initial PLEASE LOGIN message.
                throw new Exception("Bad request");
            }
            
            // Takes the text after the first '=' and up to any second one.
            var value = request.Split('=')[1];

            if (v3)
            {
                if (_simBridgeWebComponent.HasAppKey(value))
                {
                    _appKeyTemp = value;
                    message = "WELCOME";
                }
                else
                {
                    message = "LOGIN INCORRECT";
                }
            }
            else if (v2)
            {
                if (_simBridgeWebComponent.CheckApiKey(_appKeyTemp, value))
                {
                    message = "LOGIN SUCCESS";
                    _isLoggedIn = true;
                }
                else
                {
                    message = "LOGIN INCORRECT";
                }
            }
            else if (v1 && value == "000000")
            {
                message = "LOGIN SUCCESS";
                _isLoggedIn = true;
            }
            else
            {
                message = "LOGIN INCORRECT";
            }
        }
        catch (Exception e)
        {
            Logger.Warn(TAG, e);
        }

        return message;
    }

    private async Task<object> OnCommandRequest(int param, string payload)
    {
        foreach (var component in _components)
        {
            var result = await component.OnCommandRequest(param, payload);
            if (result != null)
            {
                return result;
            }
        }

        switch (param)
        {
            case Command.PRIV_VERSION_GET_STATIC_SOFTWARE:
                return "V5.15.134.U";

            case Command.PRIV_BATTERY_CHARGE_LEVEL_GET:
                // Counts up across calls and reports 0 to 98, wrapping back to 0 after 98.
                return _batteryLevel++ % 99;
            
            case Command.PRIV_DATA_RECEIVED_GET:
                return _lights.GetAcks();
            
            case Command.PRIV_FIRMWARE_BROADCAST_PHASE_START:
                return _layers.OnBroadcastStart(payload);
            
            case Command.PRIV_FIRMWARE_BROADCAST_PHASE_STATUS_GET:
                return _layers.OnBroadcastStatus();
            
            case Command.PRIV_FIRMWARE_BROADCAST_PHASE_DATA_RELAYED:
                return _layers.OnBroadcastData(payload);
            
            case Command.PRIV_FIRMWARE_BROADCAST_PHASE_STOP:
                return _layers.OnBroadcastStop();
            
            case Command.PRIV_FIRMWARE_BROADCAST_START:
                return _firmwareBroadcast.OnBroadcastStart(payload);
            
            case Command.PRIV_FIRMWARE_BROADCAST_STATUS_GET:
                return _firmwareBroadcast.OnBroadcastStatus();
            
            case Command.PRIV_FIRMWARE_BROADCAST_DATA_RELAYED:
                return _firmwareBroadcast.OnBroadcastData(payload);
            
            case Command.PRIV_FIRMWARE_BROADCAST_STOP:
                return _firmwareBroadcast.OnBroadcastStop();
            
            case Command.PRIV_FILE_NAME:
                return _bridgeUpdate.SetFileName(payload);
            
            case Command.PRIV_FILE_SIZE:
                return _bridgeUpdate.SetFileSize(payload);
            
            case Command.PRIV_APP_WRITE_DATA:
                return _bridgeUpdate.WriteData(payload);
            
            case Command.PRIV_FORMAT_FLASH_START:
                return _bridgeUpdate.OnFormat();
            
            case Command.PRIV_FIRMWARE_UPDATE_TRANSFER_STATUS_GET:
                return _firmwareUpdateLegacyComponent.OnStatus();
 
            case Command.PRIV_FIRMWARE_UPDATE_TRANSFER_COMMIT:
                return _firmwareUpdateLegacyComponent.OnUpdate(payload);

            case Command.PRIV_NETWORK_WIFI_STA_SCAN_RESULT_GET:
                return "0000000000000000000000";
            
            case Command.PRIV_DNS_LOOKUP_START:
                // Lookup start and status share _counter, so a call to either one advances it.
                return $"simulation_{_counter++} ";
            
            case Command.PRIV_DNS_LOOKUP_STATUS_GET:
                return _counter++;
        }

        return null;
    }

    private string CreateXml(Dictionary<string, object> response)
    {
        var xml = new StringBuilder();
        xml.Append("<?xml version=\"1.0\" ?>\n");
        xml.Append("<reply>\n");

        foreach (var kv in response)
        {
            OnXmlValue(xml, kv.Key, kv.Value);
        }

        xml.Append("</reply>\n");

        return xml.ToString();
    }

    private void OnXmlValue(StringBuilder xml, string key, object value)
    {
        if (value == null)
        {
            return;
        }

        string s = null;
        
        // A string and a byte[] are both IEnumerable, so they must be matched before the
        // IEnumerable case.
        switch (value)
        {
            case string v:
                s = v;
                break;

            case byte[] bytes:
                s = HexConvert.GetString(bytes, bytes.Length);
                break;

            case IEnumerable e:
            {
                foreach (var i in e)
                {
                    // Each item, such as each ack frame from GetAcks, becomes its own element
                    // under the same key; an empty list writes nothing.
                    OnXmlValue(xml, key, i);
                }

                break;
            }

            default:
                // Other values use ToString, e.g. the int 65535 becomes "65535".
                s = value.ToString();
                break;
        }

        // The IEnumerable case reaches here with s null because its items were already written by
        // the recursive calls.
        if (s == null)
        {
            return;
        }

        xml.Append($"<{key}>{s}</{key}>\n");
    }

    #endregion

    int _counter;
    int _batteryLevel;
    bool _isLoggedIn;
    /// <summary>
    /// Set by an accepted APP_KEY step and read by the following API_KEY step.
    /// </summary>
    string _appKeyTemp;
}
