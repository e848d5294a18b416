using System.Threading;
using System.Threading.Tasks;
using JaldaLin.ArtNet;

namespace JaldaLin;

/// <summary>
/// Finds bridges on the local network by Art-Net: polls the subnet broadcast address once a
/// second and reports each ArtPollReply sender by its IP address and short name, reachable over
/// the Wi-Fi network (station mode).
/// </summary>
public class BridgeScannerArtNet : BridgeScanner
{
    private const string TAG = "Connection/BridgeScannerArtNet";

    private CancellationTokenSource _cts;

    public BridgeScannerArtNet() : base(BridgeScanFlags.ArtNet)
    {
    }

    public override bool IsAvailable() => SelmerelNetworkInfo.GetNetworkAddress() != null;

    public override bool IsScanning() => _cts != null;

    protected override void OnScanStart()
    {
        Logger.Info(TAG);

        var address = SelmerelNetworkInfo.GetNetworkAddress();
        if (address == null)
        {
            Logger.Info(TAG, "no network address");
            return;
        }

        _cts?.Cancel();
        var cts = new CancellationTokenSource();
        _cts = cts;
        _ = Task.Run(() => PollLoop(address, cts.Token));
    }

    protected override void OnScanStop()
    {
        Logger.Info(TAG);

        _cts?.Cancel();
        _cts = null;
    }

    private async Task PollLoop(SelmerelNetworkInfo.AddressAndMask address, CancellationToken token)
    {
        using var socket = new ArtNetSocketWrapper();
        socket.NewPacket += NewPacketHandler;
        try
        {
            socket.Open(address.Address, address.Mask);
            while (!token.IsCancellationRequested)
            {
                await socket.PollAsync(token);
                await Task.Delay(1000, token);
            }
        }
        catch (OperationCanceledException)
        {
        }
        catch (Exception ex)
        {
            Logger.Warn(TAG, ex);
        }
        finally
        {
            socket.NewPacket -= NewPacketHandler;
        }
    }

    private void NewPacketHandler(ArtNetPacket packet)
    {
        if (packet is not ArtPollReplyPacket reply)
            return;

        var ip = reply.IpAddress.ToString();
        Logger.Info(TAG, $"ip:{ip}, name:{reply.ShortName}");
        OnDiscovery2(ip, reply.ShortName, null, 0, BridgeConnectionMethod.Wifi_STA);
    }
}
