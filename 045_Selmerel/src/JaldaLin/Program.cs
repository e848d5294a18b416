/*
 * Declares bridge-related enums: kinds of bridge change, a flags state whose power-of-two values
 * can be combined with bitwise OR, an action type, and the source of a connect request.
 */
using JaldaLin.Logging;
using System;

namespace JaldaLin
{
    public enum BridgeChange
    {
        Label,
        SaveRadioPin,
        SavedRadioPin,
        RuntimeRssi,
        RuntimeScanFlags,
        RuntimeBatteryUpdate,
        RuntimeEsp32Uuid,
        RuntimeState,
        NODE_STATUS
    }

    /// <summary>
    /// For example, Connected | Busy is 8 + 64 = 72.
    /// </summary>
    [Flags]
    public enum BridgeState
    {
        Discovered = 1,
        Disconnected = 2,
        Connecting = 4,
        Connected = 8,
        Disconnecting = 16,
        Busy = 64,
        ConnectedAsBluetooth = 128,
        Guessed = 256,
        Paired = 512,
        Pairing = 1024,
        ReadingFirmware = 2048,
        Tappable = 4096
    }

    public enum BridgeActionType
    {
        UserDefault = 0,
        UserActions = 1,
    }

    public enum BridgeConnectSource
    {
        None = 0,
        User = 1,
        Reconnector = 2,
    }
}
