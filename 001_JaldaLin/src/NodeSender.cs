/*
 * Sends node settings through CoreService as no-target BoxCommands. There are three sends: a
 * fire-and-forget protocol command, an awaited protocol command whose reply is read back as the
 * protocol in force, and an awaited universe command that returns the reported universe.
 */
namespace JaldaLin;

public static class NodeSender
{
    private const string TAG = "Wifi/NodeSender";
    public static void SendProtocolSync(NodeProtocol protocol)
    {
        var command = new BoxCommand
        {
            IsNoTargetCommand = true
        };
        command.AddParam(2920, (int) protocol);
        CoreService.Current.SendCommand(command);
    }

    public static async Task<NodeProtocol> SendProtocol(NodeProtocol protocol)
    {
        Logger.Info(TAG, $"protocol:{protocol}");
        
        try
        {
            var command = new BoxCommand
            {
                IsNoTargetCommand = true
            };
            command.AddParam(2920, (int) protocol);

            var cts = new CancellationTokenSource();
            var responses = await CoreService.Current.Async_SendCommand(2920, command, cts);
            
            var response = responses.First2();
            var result = (NodeProtocol) response.ToInt32();
            
            Logger.Info(TAG, $"item:{response}, result:{result}");

            // Protocol value 255 skips the echo check. For any other value, a reply that differs
            // only produces a warning, and the reply is still returned.
            if ((int)protocol != 255)
            {
                if (protocol != result)
                {
                    Logger.Warn(TAG, "bad response");
                }
            }
            
            return result;
        }
        catch (Exception e)
        {
            Logger.Error(TAG, e);
        }

        // Any exception is logged, and the method then returns the enum's zero value.
        return default;
    }
    
    /// <summary>
    /// Unlike SendProtocol, this method has no catch, so send or parse failures reach the caller;
    /// the caller's token source is handed straight to Async_SendCommand.
    /// </summary>
    public static async Task<ushort> SendUniverseNum(CancellationTokenSource cts, ushort universe = 0)
    {
        Logger.Info(TAG, $"universe:{universe:X4}/{universe}");
        
        var command = new BoxCommand
        {
            IsNoTargetCommand = true
        };
        command.AddParam(2921, universe);

        var responses = await CoreService.Current.Async_SendCommand(2921, command, cts);
            
        var response = responses.First2();
        var result = (ushort)response.ToUInt16();
        
        Logger.Info(TAG, $"item:{response}, result:{result}");
            
        return result;
    }
}
