/*
 * Builds scanner instances from scan flags and controllers from controller types. Most flags each
 * add their own scanner. The BT20, BLE20 and plain Bluetooth flags together create at most one
 * Bluetooth scanner between them. An empty result throws.
 */
using System.Linq;

namespace JaldaLin;

public class ConnectionFactory : IConnectionFactory
{
    public IEnumerable<IBridgeScanner> CreateBridgeScanners(BridgeScanFlags flags)
    {
        var scanners = new List<IBridgeScanner>();

        if (flags.HasFlag(BridgeScanFlags.Simulation))
        {
            // The simulation scanner receives the complete flags value, unlike the others.
            scanners.Add(new BridgeScannerSimulation(flags));
        }

        if (flags.HasFlag(BridgeScanFlags.PassControl))
        {
            scanners.Add(new BridgeScannerBluetooth_android(BridgeScanFlags.PassControl));
        }

        // For example, BLE|BLE20|Bluetooth gives two Bluetooth scanners: one with BLE, and one
        // with BLE20|Bluetooth.
        if (flags.HasFlag(BridgeScanFlags.BLE))
        {
            scanners.Add(new BridgeScannerBluetooth_android(BridgeScanFlags.BLE));
        }

        // Only one classic or BT20 scanner is created; BT20 takes precedence over BLE20, and BLE20
        // over plain Bluetooth. The Bluetooth flag is always added alongside.
        if (flags.HasFlag(BridgeScanFlags.BT20))
        {
            scanners.Add(new BridgeScannerBluetooth_android(BridgeScanFlags.BT20 | BridgeScanFlags.Bluetooth));
        }
        else if (flags.HasFlag(BridgeScanFlags.BLE20))
        {
            scanners.Add(new BridgeScannerBluetooth_android(BridgeScanFlags.BLE20 | BridgeScanFlags.Bluetooth));
        }
        else if (flags.HasFlag(BridgeScanFlags.Bluetooth))
        {
            scanners.Add(new BridgeScannerBluetooth_android(BridgeScanFlags.Bluetooth));
        }

        if (flags.HasFlag(BridgeScanFlags.ArtNet))
        {
            scanners.Add(new BridgeScannerArtNet());
        }

        if (flags.HasFlag(BridgeScanFlags.WifiAccessPoint))
        {
            scanners.Add(new BridgeScannerWifiAccessPoint_android());
        }


        // Throws when no recognised flag is set, so callers never receive an empty list.
        if (!scanners.Any())
        {
            throw new Exception($"Unknown scanner flags:{flags}");
        }

        return scanners;
    }

    /// <summary>
    /// BT gives the classic controller, while BLE and PassOnControl give BLE controllers with
    /// different contexts; any other type returns null.
    /// </summary>
    public IController CreateController(ControllerType type)
    {
        switch (type)
        {
            case ControllerType.BT:
                return new ControllerClassicDroid();
            case ControllerType.BLE:
                return new BleController(BleContext.CreateForBridge());
            case ControllerType.PassOnControl:
                return new BleController(BleContext.CreateForPassOnControl());
        }

        return null;
    }
}
