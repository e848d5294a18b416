
/*
 * Sends a byte payload to one BLE address through a BleController built from the pass-on-control
 * context. Send opens the controller, connects, writes, disconnects and closes in that order, with
 * a one-second pause between steps. Every failure path closes the controller before returning. The
 * token source also serves as the busy flag.
 */
namespace JaldaLin;

public class BlePeerSender: IPeerConfigSender, IControllerClient
{
    private const string TAG = "PassControlLogging/BlePeerSender";
    
    private CancellationTokenSource _cts;
    private readonly BleController _controller;

    public BlePeerSender()
    {
        var context = BleContext.CreateForPassOnControl();
        _controller = new BleController(context);
        _controller.Init(this);
    }

    public async Task Send(string address, byte[] bytes)
    {
        Logger.Info(TAG);
        
        // A second send is logged and skipped while the running one holds the token source.
        if (_cts != null)
        {
            Logger.Error(TAG, "Send data to " + address + " already in process");
            return;
        }
        
        try
        {
            _cts = new CancellationTokenSource();
            // The callback tied to the token disconnects with CancellationToken.None, so that
            // disconnect cannot itself be cut short, and then closes the controller.
            _cts.Token.RegisterForCancellation(async () =>
            {
                await _controller.Disconnect(CancellationToken.None);
                _controller.Close();
            });
            
            _controller.Open();
            await Task.Delay(1000);
            var result = await _controller.Connect(address, _cts.Token);
            if (!result.Success)
            {
                Logger.Error(TAG, "Can't establish connection to " + address);
                _controller.Close();
                return;
            }
            
            await Task.Delay(1000);
            _controller.Write(bytes);
            
            await Task.Delay(1000);
            if (!await _controller.Disconnect(_cts.Token))
            {
                Logger.Error(TAG, "Can't disconnect from " + address);
            }
            
            _controller.Close();
        }
        catch (Exception e)
        {
            Logger.Error(TAG, e);
            _controller.Close();
        }
        finally
        {
            // Cleared in finally so the next Send is accepted after success, failure or an
            // exception.
            _cts = null;
        }
    }

    public void OnResponse(string response)
    {
        Logger.Info(TAG);
    }

    public void OnPeripheralDisconnected(bool offline)
    {
        Logger.Info(TAG);
    }
}
