using global::JaldaLin;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Selmerel.Tests.JaldaLinApp;

[TestClass]
public class SimulatedBridgeTests
{
    [TestMethod]
    public async Task TheSimulatedBridgeConnectsAndItsLightsAreRead()
    {
        // Connects as ManageBridgesPage joins a scan of the developer "simulated bridge" (once per run).
        await SimulatedBridge.ConnectAsync();

        // The simulated bridge numbers its lights from 10001; the app reads them from its acks.
        var expected = new long[] { 10001, 10002, 10003, 10004 };
        Assert.IsTrue(BridgeData.Current.IsConnected);
        Assert.AreEqual(CoreServiceState.Online, CoreService.Current.State);
        CollectionAssert.IsSubsetOf(expected, DataService.Instance.GetLights().Select(l => l.Uuid).ToArray());
    }
}
