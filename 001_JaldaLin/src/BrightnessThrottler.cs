/*
 * Merges rapid brightness changes through GenericThrottler, which is given 150. Each Send
 * overwrites the single stored package and queues a send, so OnSend applies whichever target and
 * value were stored last.
 */
namespace JaldaLin;

public class BrightnessThrottlerPackage
{
    public ITarget Target;
    public float Value;
}

public class BrightnessThrottler : GenericThrottler
{
    #region Data
    
    private BrightnessThrottlerPackage _package;
    
    #endregion
    public BrightnessThrottler() : base(150)
    {
    }

    #region Methods

    public void Send(BrightnessThrottlerPackage package)
    {
        _package = package;
        QueueSend();
    }

    protected override void OnSend()
    {
        var target = _package.Target;
        var brightness = _package.Value;
        MasterBrightnessHelper.SetMasterOrSubMaster(target, brightness);
    }
    
    #endregion
}
