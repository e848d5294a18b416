using global::JaldaLin;
using global::JaldaLin.Host;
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

    [TestMethod]
    public async Task TheWerkstattPageOpensAsTheBridgeLog()
    {
        await SimulatedBridge.ConnectAsync();

        // As a developer opens the bridge log: the page loads its log view and, shown, takes the
        // bridge traffic.
        var page = await JaldaLinHost.Open(() => new WerkstattPage());
        try
        {
            Assert.AreSame(page, JaldaLinHost.CurrentPage);
            Assert.AreSame(page, CoreService.Current.CoreServiceLogger);
        }
        finally
        {
            await JaldaLinHost.Back();
        }
    }

    [TestMethod]
    public async Task ATiamatSessionStartWithNoServerShowsNoError()
    {
        JaldaLinHost.Start();
        var host = SelmerelPref.tiamat_host;
        SelmerelPref.tiamat_host = "127.0.0.1:1";
        var before = JaldaLinHost.History.Count;
        try
        {
            // As a developer's "Start1" on the remote control page starts a Tiamat session while
            // no Tiamat server runs.
            await JaldaLinHost.OnMainThread(() =>
            {
                SelmerelContainer.Current.Resolve<ITiamatService>().SessionStart();
                return true;
            });
            await Task.Delay(2000);

            var shown = JaldaLinHost.History.Skip(before).ToList();
            Assert.IsFalse(shown.Any(s => s.StartsWith("error: ")), string.Join(" | ", shown));
        }
        finally
        {
            SelmerelPref.tiamat_host = host;
        }
    }

    [TestMethod]
    public void ABinaryReplyWithABadChecksumLosesOnlyItself()
    {
        // As the Bluetooth link in binary mode reads one chunk: a reply, a reply damaged on the
        // way (its value byte changed, so its checksum no longer fits) and another reply.
        var damaged = BinEncoder.StringToBin("s1=7");
        damaged[4] = 8;
        var chunk = BinEncoder.StringToBin("s1=300").Concat(damaged).Concat(BinEncoder.StringToBin("s1=5")).ToArray();
        BinDecoder._bytes.Clear();

        var replies = BinDecoder.BinToString(chunk);

        StringAssert.Contains(replies, "<s1>300</s1>");
        StringAssert.Contains(replies, "<s1>5</s1>");
        Assert.IsFalse(replies.Contains("<s1>8</s1>"));
    }

    [TestMethod]
    public async Task ALayersBroadcastReportsItsChunkCount()
    {
        JaldaLinHost.Start();
        // As a layers broadcast of 1000 bytes starts on the simulated bridge and its first 300-byte
        // chunk is relayed: 1000 / 300 + 1 = 4 chunks.
        var server = new SimulationBridgeServer(false);
        await server.ProcessRequest(System.Text.Encoding.UTF8.GetBytes("s696=000003E8"));
        await server.ProcessRequest(System.Text.Encoding.UTF8.GetBytes("s698=" + new string('0', 16) + "012C" + new string('0', 600)));

        var status = await server.ProcessRequest(System.Text.Encoding.UTF8.GetBytes("s697="));

        StringAssert.Contains(status, "SENDING 0 OF 4");
    }
}
