/*
 * Sends device commands, each identified by a numeric code, through CoreService.Current as a
 * BoxCommand carrying a parameter under that code. The fire-and-forget methods only send. The
 * async methods await Async_SendCommand with a per-command timeout and a cancellation source,
 * creating one when none is given, then read the reply value under the same code. Cancellation
 * propagates unchanged, while any other failure is logged and replaced by a new exception naming
 * the command.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace JaldaLin;

public static class CrmxCore
{
    private const string TAG = "Crmx/CrmxCore";

    // 1500 CRMX_OVERRIDE_POWER
    public static void OverridePower_1500_Sync(bool on)
    {
        // IsNoTargetCommand is set on every command here except the legacy-lights branch of
        // LinkWithKeyCommand141_1510.
        var command = new BoxCommand
        {
            IsNoTargetCommand = true
        };
        command.AddParam(1500, on ? 1 : 0);
        CoreService.Current.SendCommand(command);
    }

    // 1500 CRMX_OVERRIDE_POWER
    public static async Task<string> OverridePower_1500(bool on, CancellationTokenSource cts = null)
    {
        try
        {
            Logger.Info(TAG, $"on:{on}");

            var command = new BoxCommand
            {
                IsNoTargetCommand = true
            };
            command.AddParam(1500, on ? 1 : 0);

            if (cts == null)
            {
                // A local source is created when none is passed, so no caller can cancel this
                // request.
                cts = new CancellationTokenSource();
            }
            // This command allows 5000 ms, while the other async commands use 1500 ms.
            int timeoutMillis = 5000;
            string result = (await CoreService.Current.Async_SendCommand(1500, command, cts, timeoutMillis)).First(true);

            Logger.Info(TAG, "result:" + result);
            return result;
        }
        catch (TaskCanceledException)
        {
            // Cancellation is rethrown as is, so callers can tell it apart from the wrapped
            // failure.
            throw;
        }
        catch (Exception e)
        {
            Logger.Warn(TAG, e);
            throw new Exception("CRMX_OVERRIDE_POWER_1500 failed");
        }
    }

    // 1501 CRMX_UNIVERSE_NAME
    public static async Task<string> UniverseName_1501(string name = null, CancellationTokenSource cts = null)
    {
        try
        {
            Logger.Info(TAG, "name:" + name);

            if (name == null)
            {
                // A null name is sent as a one-character string holding the NUL character rather
                // than as null.
                name = "\0";
            }
            var command = new BoxCommand
            {
                IsNoTargetCommand = true
            };
            command.AddParam(1501, name);

            if (cts == null)
            {
                cts = new CancellationTokenSource();
            }
            int timeoutMillis = 1500;
            string result = (await CoreService.Current.Async_SendCommand(1501, command, cts, timeoutMillis)).First(true);

            Logger.Info(TAG, "result:" + result);
            return result;
        }
        catch (TaskCanceledException)
        {
            throw;
        }
        catch (Exception e)
        {
            Logger.Warn(TAG, e);
            throw new Exception("CRMX_UNIVERSE_NAME_1501 failed");
        }
    }

    // 1502 CRMX_UNIVERSE_COLOR
    public static async Task<int> UniverseColor_1502(int? input = null, CancellationTokenSource cts = null)
    {
        try
        {
            Logger.Info(TAG, $"input:{input}");

            var command = new BoxCommand
            {
                IsNoTargetCommand = true
            };
            if (input == null)
            {
                // With no input, the parameter goes out with a null value, and the reply is still
                // parsed as an int.
                command.AddParam(1502, null);
            }
            else
            {
                command.AddParam(1502, input.Value);
            }

            if (cts == null)
            {
                cts = new CancellationTokenSource();
            }
            int timeoutMillis = 1500;
            var response = await CoreService.Current.Async_SendCommand(1502, command, cts, timeoutMillis);
            if (response == null)
            {
                throw new System.Exception();
            }
            string value = response.Get(1502);
            if (value == null)
            {
                throw new System.Exception();
            }
            // A non-numeric reply throws FormatException here, and the catch below turns it into
            // this command's generic failure.
            int output = int.Parse(value);

            Logger.Info(TAG, $"output:{output}");
            return output;
        }
        catch (TaskCanceledException)
        {
            throw;
        }
        catch (Exception e)
        {
            Logger.Warn(TAG, e);
            throw new Exception("CRMX_UNIVRESE_COLOR_1502 failed");
        }
    }

    // 1503 CRMX_RXTX_MODE
    public static async Task<bool> RxTxMode_1503(bool? tx = null, CancellationTokenSource cts = null)
    {
        Logger.Info(TAG, $"tx:{tx}");
        try
        {
            var command = new BoxCommand
            {
                IsNoTargetCommand = true
            };
            if (tx == null)
            {
                command.AddParam(1503, null);
            }
            else
            {
                command.AddParam(1503, tx.Value ? 1 : 0);
            }

            if (cts == null)
            {
                cts = new CancellationTokenSource();
            }
            int timeoutMillis = 1500;
            var response = await CoreService.Current.Async_SendCommand(1503, command, cts, timeoutMillis);
            if (response == null)
            {
                throw new System.Exception("Failed");
            }
            string value = response.Get(1503);
            // Only the strings "0" and "1" are accepted; any other reply, including a missing one,
            // ends in "Unknown response" and then the wrapped failure.
            if ("0".Equals(value))
            {
                return false;
            }
            if ("1".Equals(value))
            {
                return true;
            }
            throw new Exception("Unknown response");
        }
        catch (TaskCanceledException)
        {
            throw;
        }
        catch (Exception e)
        {
            Logger.Warn(TAG, e);
            throw new Exception("CRMX_RXTX_MODE_1503 failed");
        }
    }

    // 1504 CRMX_LINKING
    public static void Linking_1504(bool pairing)
    {
        Logger.Info(TAG, $"pairing:{pairing}");

        var command = new BoxCommand
        {
            IsNoTargetCommand = true
        };
        // Pairing sends 1; otherwise 2 is sent.
        command.AddParam(1504, pairing ? 1 : 2);
        CoreService.Current.SendCommand(command);
    }

    // 1508 CRMX_BLACKLIST
    public static async Task<byte[]> BlackList_1508(byte[] input, CancellationTokenSource cts = null)
    {
        try
        {
            if (input == null)
            {
                // Null input is replaced by 11 bytes of 0xFF from CrmxTools; any other input must
                // be exactly BLACKLIST_PAYLOAD_LENGTH bytes long.
                input = CrmxTools.BlacklistGetReadBytes();
            }
            else if (input.Length != CrmxTools.BLACKLIST_PAYLOAD_LENGTH)
            {
                throw new Exception($"Wrong input length:{input.Length}");
            }

            string arg = HexConvert.GetString(input, input.Length);
            var command = new BoxCommand
            {
                IsNoTargetCommand = true
            };
            command.AddParam(1508, arg);

            if (cts == null)
            {
                cts = new CancellationTokenSource();
            }
            int timeoutMillis = 1500;
            var response = await CoreService.Current.Async_SendCommand(1508, command, cts, timeoutMillis);
            if (response == null)
            {
                throw new Exception("No response");
            }

            string value = response.Get(1508);
            if (value == null)
            {
                throw new Exception("Result not found");
            }
            // The reply must hold two hex characters per byte, which is 22 characters, before it
            // is converted back to bytes.
            if (value.Length != CrmxTools.BLACKLIST_PAYLOAD_LENGTH * 2)
            {
                throw new Exception($"Wrong result length:{value.Length}");
            }

            byte[] result = HexConvert.GetBytes(value);
            return result;
        }
        catch (TaskCanceledException)
        {
            throw;
        }
        catch (Exception e)
        {
            Logger.Warn(TAG, e);
            // Unlike the other commands, this one keeps the original message in brackets, e.g.
            // "CRMX_BLACKLIST_1508 [Wrong input length:5]".
            throw new Exception("CRMX_BLACKLIST_1508 [" + e.Message + "]");
        }
    }

    // 1509 CRMX_RESET_SETTINGS
    public static void ResetSettings_1509()
    {
        Logger.Info(TAG);
        var command = new BoxCommand
        {
            IsNoTargetCommand = true
        };
        command.AddParam(1509, 4711);
        CoreService.Current.SendCommand(command);
    }

    // 1510 BOX_CMD_CRMX_LINK_KEY 
    public static void LinkWithKeyCommand141_1510(IEnumerable<long> uuids, byte[] data)
    {
        try
        {
            // The conversion runs before the branch, so a null data array fails here and reaches
            // the catch below.
            string hexstring = HexConvert.GetString(data, data.Length);
            // With no UUIDs, the key goes out untargeted under code 1517; otherwise it goes under
            // 1510 to the listed lights.
            if (uuids == null)
            {
                // Spark
                var command = new BoxCommand
                {
                    IsNoTargetCommand = true
                };
                command.AddParam(1517, hexstring);
                CoreService.Current.SendCommand(command);
            }
            else
            {
                // Legacy Lights
                var command = new BoxCommand();
                command.AddParam(1510, hexstring);
                CoreService.Current.SendCommandForLights(uuids, command);
            }
        }
        catch (Exception)
        {
            // Failures call Debugger.Break and are rethrown unchanged, unlike in the async
            // commands.
            Debugger.Break();
            throw;
        }
    }
}
