using System;

namespace JaldaLin;

/// <summary>
/// Scanner for the developer "simulated bridge": a scan finds the one simulated bridge at once,
/// flagged Simulation, so it connects through the simulated controller (SimController).
/// </summary>
public class BridgeScannerSimulation : IBridgeScanner
{
    private const string TAG = "Connection/BridgeScannerSimulation";

    public const string SimulatedBridgeId = "SIMULATION";
    public const string SimulatedBridgeName = "SelmerelBox-0000";

    private readonly BridgeScanFlags _flags;
    private bool _scanning;

    public BridgeScannerSimulation(BridgeScanFlags flags)
    {
        Logger.Info(TAG, $"flags:{flags}");
        _flags = flags;
    }

    public bool IsAvailable() => true;

    public bool IsScanning() => _scanning;

    public void StartScan(Action<BridgeScan> callback)
    {
        Logger.Info(TAG);
        _scanning = true;
        callback?.Invoke(new BridgeScan(SimulatedBridgeId, SimulatedBridgeName, BridgeScanFlags.Simulation, 0, BridgeConnectionMethod.Simulation));
    }

    public void StopScan()
    {
        Logger.Info(TAG);
        _scanning = false;
    }
}
