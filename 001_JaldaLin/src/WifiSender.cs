/*
 * Builds Wi-Fi setup commands and sends them to the device through `CoreService`. Every command is
 * a `BoxCommand` marked `IsNoTargetCommand`, and each parameter is keyed by a `WifiAppCommand`
 * code. The setters send the command and return without reading a reply. The query methods await a
 * reply for the same code, with a timeout argument, and parse the hex text they get back. Most
 * query methods log failures and return null or a default value. `SendCurrentIpSettingQuery` is
 * the exception and rethrows.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace JaldaLin
{
    public static class WifiSender
    {
        #region Fields

        private const string TAG = "Wifi/WifiSender";

        #endregion


        #region Send commands

        /// <summary>
        /// Only the SSID is logged, never the password. Both values are sent as lowercase hex of
        /// their ASCII bytes; for example, "ab" becomes the bytes 0x61 0x62, which is sent as
        /// "6162".
        /// </summary>
        public static void SendSsidAndPasswordCommand2(bool control, string ssid, string password)
        {
            Logger.Info(TAG, $"control:{control}, ssid:{ssid}");

            var bSsid = Encoding.ASCII.GetBytes(ssid);
            var bPass = Encoding.ASCII.GetBytes(password);
            var hexSsid = HexConvert.GetString(bSsid, bSsid.Length).ToLower();
            var hexPass = HexConvert.GetString(bPass, bPass.Length).ToLower();
            ssid = hexSsid;
            password = hexPass;
            Logger.Info(TAG, $"ssid:{ssid}");

            var commandSsid = new BoxCommand { IsNoTargetCommand = true };
            commandSsid.AddParam((ushort)WifiAppCommand.WIFI_CMD_SETUP_SSID, ssid);
            commandSsid.AddParam((ushort)WifiAppCommand.WIFI_CMD_SETUP_PASSWORD, password);
            // When `control` is set, the same command also carries the save flag, so the
            // credentials and the save request go out together.
            if (control)
            {
                commandSsid.AddParam((ushort)WifiAppCommand.WIFI_CMD_SETUP_COMMAND, (int)WifiMode.WIFI_MODE_FLAG_SAVE);
            }

            CoreService.Current.SendCommand(commandSsid, true);
        }

        public static void SendControlCommandSync(WifiMode control)
        {
            var button = new BoxCommand { IsNoTargetCommand = true };
            button.AddParam((ushort)WifiAppCommand.WIFI_CMD_SETUP_COMMAND, (int)control);
            CoreService.Current.SendCommand(button, true);
        }

        /// <summary>
        /// Waits for the reply to the setup command and reads its first value as a `WifiMode`. A
        /// reply that differs from the requested mode is only logged, and `WIFI_MODE_FLAG_DEFAULT`
        /// is exempt from that check. Any exception returns `default(WifiMode)`.
        /// </summary>
        public static async Task<WifiMode> SendControlCommand(WifiMode control)
        {
            Logger.Info(TAG, $"control:{control}");

            WifiMode result;
            try
            {
                var command = new BoxCommand { IsNoTargetCommand = true };
                command.AddParam((ushort)WifiAppCommand.WIFI_CMD_SETUP_COMMAND, (int)control);

                var cts = new CancellationTokenSource();
                var commandResult = await CoreService.Current.Async_SendCommand((ushort)WifiAppCommand.WIFI_CMD_SETUP_COMMAND, command, cts, 1500);

                result = (WifiMode)commandResult.First2(true).ToInt32(0);

                Logger.Info(TAG, $"result:{result}");

                if (control != WifiMode.WIFI_MODE_FLAG_DEFAULT && control != result)
                {
                    Logger.Warn(TAG, "bad response");
                }
            }
            catch (Exception ex)
            {
                Logger.Error(TAG, ex);
                result = default;
            }

            return result;
        }

        public static void SendProtocol(WifiProtocol protocol)
        {
            var command = new BoxCommand { IsNoTargetCommand = true };
            command.AddParam((ushort)WifiAppCommand.WIFI_CMD_SETUP_PROTOCOL, (int)protocol);
            CoreService.Current.SendCommand(command, true);
        }

        public static async Task<IEnumerable<wifi_scan_result_for_app_t>> SendGetNetworkList()
        {
            Logger.Info(TAG);

            IEnumerable<wifi_scan_result_for_app_t> result;
            try
            {
                var data = new BoxCommand { IsNoTargetCommand = true };
                data.AddParam((ushort)WifiAppCommand.WIFI_CMD_GET_WIFI_LIST, null);

                CancellationTokenSource cts = new CancellationTokenSource();
                // The reply is parsed as hex text into bytes. The first byte counts the scan
                // records and the rest holds them back to back.
                var hex = (await CoreService.Current.Async_SendCommand((ushort)WifiAppCommand.WIFI_CMD_GET_WIFI_LIST, data, cts, 16000)).First(true);
                Logger.Info(TAG, $"hex:{hex}");
                byte[] buffer = HexConvert.GetBytes(hex);
                var payloadLength = buffer.Length;
                if (payloadLength == 0)
                {
                    throw new Exception("empty response");
                }

                var numberOfWifiInArray = buffer[0];
                var scanResultSize = Marshal.SizeOf<wifi_scan_result_for_app_t>();
                // The payload must be exactly one count byte plus count × record size. With 3
                // records of size S, the payload must be 3S + 1 bytes long. An empty or mismatched
                // payload throws, and the catch then returns null.
                if (numberOfWifiInArray * scanResultSize != payloadLength - 1)
                {
                    throw new Exception("wrong payload size");
                }

                var items = new List<wifi_scan_result_for_app_t>();
                // Steps through the buffer one record at a time from offset 1. The size check
                // above guarantees every copy is a full record. A count of 0 with a one-byte
                // payload gives an empty list.
                for (var position = 1; position < payloadLength; position += scanResultSize)
                {
                    var buff = new byte[scanResultSize];
                    Array.Copy(buffer, position, buff, 0, buff.Length);
                    var scanResult = SequentialStructParser.GetStruct<wifi_scan_result_for_app_t>(buff);
                    Logger.Info(TAG, $"scanResult[{position}]:{scanResult}");
                    items.Add(scanResult);
                }

                result = items;
            }
            catch (Exception)
            {
                Debugger.Break();
                result = null;
            }
            return result;
        }

        /// <summary>
        /// The app key and the reply are kept out of the log. A null `cts` is replaced with a new
        /// one, so there is always a token to pass. Cancellation returns null without logging, and
        /// other errors are logged and also return null.
        /// </summary>
        public static async Task<string> SendQueryApiKey(string appKey, CancellationTokenSource cts = null)
        {
            Logger.Info(TAG, "appKey:***");
            string result;
            try
            {
                var command = new BoxCommand { IsNoTargetCommand = true };
                command.AddParam((ushort)WifiAppCommand.WIFI_CMD_SETUP_APP_KEY, appKey);
                if (cts == null)
                {
                    cts = new CancellationTokenSource();
                }
                var hex = (await CoreService.Current.Async_SendCommand((ushort)WifiAppCommand.WIFI_CMD_SETUP_APP_KEY, command, cts, 1500)).First(true);
                Logger.Info(TAG, "result:***");
                result = hex;
            }
            catch (TaskCanceledException)
            {
                result = null;
            }
            catch (Exception ex)
            {
                Logger.Error(TAG, ex);
                result = null;
            }
            return result;
        }
        #endregion


        #region Send/Get Current IP Settings

        /// <summary>
        /// Unlike the other queries, errors here are logged as warnings and rethrown to the caller.
        /// That includes the `ArgumentException` for a null `cts`. A null reply passes a null hex
        /// string on to `ParseWifiCurrentIpSetting`.
        /// </summary>
        public static async Task<wifi_current_ip_setting_t> SendCurrentIpSettingQuery(CancellationTokenSource cts)
        {
            Logger.Info(TAG);

            try
            {
                if (cts == null)
                {
                    throw new ArgumentException($"{nameof(cts)} can not be null");
                }

                var dataset = new BoxCommand { IsNoTargetCommand = true };
                dataset.AddParam((ushort)WifiAppCommand.WIFI_CMD_CURRENT_IP_SETTING_QUERY, null);
                var hex = (await CoreService.Current.Async_SendCommand((ushort)WifiAppCommand.WIFI_CMD_CURRENT_IP_SETTING_QUERY, dataset, cts, 1500))?.First(true);
                Logger.Info(TAG, $"hex:{hex}");
                return WifiInterop.ParseWifiCurrentIpSetting(hex);
            }
            catch (Exception ex)
            {
                Logger.Warn(TAG, ex);
                throw;
            }
        }

        public static void SendCurrentIpSettingSet(WifiIpMode mode, uint address, uint netmask, uint gateway)
        {
            Logger.Info(TAG);

            var command = new BoxCommand { IsNoTargetCommand = true };
            // The mode is sent as two uppercase hex digits of its byte value.
            command.AddParam((ushort)WifiAppCommand.WIFI_CMD_CURRENT_IP_SETTING_MODE, $"{((byte)mode):X2}");
            // Address, netmask and gateway are only sent for `Static` mode, each as eight
            // uppercase hex digits of the uint. For example, 0xC0A80101 is sent as "C0A80101".
            // Other modes send the mode alone.
            if (mode == WifiIpMode.Static)
            {
                command.AddParam((ushort)WifiAppCommand.WIFI_CMD_CURRENT_IP_SETTING_ADDRESS, $"{(address):X8}");
                command.AddParam((ushort)WifiAppCommand.WIFI_CMD_CURRENT_IP_SETTING_NETMASK, $"{(netmask):X8}");
                command.AddParam((ushort)WifiAppCommand.WIFI_CMD_CURRENT_IP_SETTING_GATEWAY, $"{(gateway):X8}");
            }
            CoreService.Current.SendCommand(command, true);
        }

        #endregion
    }
}
