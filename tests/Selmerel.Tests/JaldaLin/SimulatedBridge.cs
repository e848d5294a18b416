using System.Collections.Concurrent;
using global::JaldaLin;
using global::JaldaLin.Host;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Selmerel.Tests.JaldaLinApp;

/// <summary>
/// The app connected to its developer "simulated bridge" (once per test run), and
/// the traffic between them as the app's own bridge log (ICoreServiceLogger, which WerkstattPage
/// shows) sees it: each request string is what SimController hands to the simulated bridge.
/// </summary>
internal sealed class SimulatedBridge : ICoreServiceLogger
{
    private static readonly SemaphoreSlim Lock = new(1, 1);
    private readonly ConcurrentQueue<string> _requests = new();

    public static async Task ConnectAsync()
    {
        JaldaLinHost.Start();
        await Lock.WaitAsync();
        try
        {
            if (!BridgeData.Current.IsConnected)
            {
                // As ManageBridgesPage joins a scan of the developer "simulated bridge": a Bridge from
                // the scan result, then BridgeConnector.ConnectFromUser.
                var scanner = SelmerelContainer.Current.Resolve<IConnectionFactory>().CreateBridgeScanners(BridgeScanFlags.Simulation).Single();
                BridgeScan scan = null;
                scanner.StartScan(s => scan = s);
                var bridge = new Bridge(scan.Id, scan.Name, scan.Flags, scan.Rssi);
                bridge.SetLastConnectionMethod(scan.ConnectionMethod);
                bridge.Runtime.State |= BridgeState.Discovered;
                await BridgeConnector.ConnectFromUser(bridge);
            }
            // The simulated bridge reports its lights from 10001 on; wait until the app has read them.
            for (int i = 0; i < 100 && !(CoreService.Current.State == CoreServiceState.Online && new long[] { 10001, 10002, 10003, 10004 }.All(u => DataService.Instance.GetLights().Any(l => l.Uuid == u))); i++)
                await Task.Delay(200);
        }
        finally
        {
            Lock.Release();
        }
    }

    /// <summary>Runs the action with the bridge log attached and returns the first request (as sent) that carries every given param.</summary>
    public static async Task<IDictionary<int, string>> SendAndCaptureAsync(Action send, params int[] parameters) =>
        Parse(await SendAndCaptureRawAsync(send, parameters));

    /// <summary>As <see cref="SendAndCaptureAsync"/>, the request string itself.</summary>
    public static async Task<string> SendAndCaptureRawAsync(Action send, params int[] parameters)
    {
        var log = new SimulatedBridge();
        CoreService.Current.CoreServiceLogger = log;
        try
        {
            send();
            for (int i = 0; i < 100; i++)
            {
                foreach (var request in log._requests)
                {
                    if (parameters.All(Parse(request).ContainsKey)) return request;
                }
                await Task.Delay(100);
            }
            Assert.Fail("the simulated bridge got no request with params " + string.Join(",", parameters) + "; it got: " + string.Join(" | ", log._requests));
            return null;
        }
        finally
        {
            CoreService.Current.CoreServiceLogger = null;
        }
    }

    /// <summary>Reads a request as the simulated bridge reads it (SimulationBridgeServer.ProcessRequest): "s12=FF&amp;sh5=..." by param number, first value kept.</summary>
    private static Dictionary<int, string> Parse(string request)
    {
        var values = new Dictionary<int, string>();
        foreach (var pair in request.Split('&'))
        {
            var kv = pair.Split('=');
            if (int.TryParse(kv[0].Replace("sh", "").Replace("s", ""), out var key))
                values.TryAdd(key, kv.Length > 1 ? kv[1] : null);
        }
        return values;
    }

    void ICoreServiceLogger.OnRequest(string request) => _requests.Enqueue(request);
    void ICoreServiceLogger.OnResponse(string response) { }
}
