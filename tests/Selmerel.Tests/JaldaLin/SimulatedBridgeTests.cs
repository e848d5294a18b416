using global::JaldaLin;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Selmerel.Tests.JaldaLinApp;

[TestClass]
public class SimulatedBridgeTests
{
    [TestMethod]
    public async Task TheSimulatedBridgeConnectsAndItsLightsAreRead()
    {
        JaldaLinHost.Start();
        // As ManageBridgesPage joins a scan of the developer "simulated bridge": a Bridge from the
        // scan result, then BridgeConnector.ConnectFromUser.
        var scanner = SelmerelContainer.Current.Resolve<IConnectionFactory>().CreateBridgeScanners(BridgeScanFlags.Simulation).Single();
        BridgeScan scan = null;
        scanner.StartScan(s => scan = s);
        var bridge = new Bridge(scan.Id, scan.Name, scan.Flags, scan.Rssi);
        bridge.SetLastConnectionMethod(scan.ConnectionMethod);
        bridge.Runtime.State |= BridgeState.Discovered;
        await BridgeConnector.ConnectFromUser(bridge);

        // The simulated bridge numbers its lights from 10001; the app reads them from its acks.
        var expected = new long[] { 10001, 10002, 10003, 10004 };
        for (int i = 0; i < 100 && !expected.All(u => DataService.Instance.GetLights().Any(l => l.Uuid == u)); i++)
            await Task.Delay(200);

        Assert.IsTrue(BridgeData.Current.IsConnected);
        Assert.AreEqual(CoreServiceState.Online, CoreService.Current.State);
        CollectionAssert.IsSubsetOf(expected, DataService.Instance.GetLights().Select(l => l.Uuid).ToArray());
    }
}
