/*
 * Hands a manual channel address and value to the tab through the GenericThrottler base. Send
 * overwrites the stored package before queueing, so OnSend reports the latest one.
 */
namespace JaldaLin;

public class CrmxDmxTesterManualThrottler : GenericThrottler
{
    private CrmxDmxTesterManualTab _parent;
    private CrmxDmxTesterManualThrottlerPackage _package;

    public CrmxDmxTesterManualThrottler(CrmxDmxTesterManualTab parent) : base(150)
    {
        _parent = parent;
    }

    public void Send(CrmxDmxTesterManualThrottlerPackage package)
    {
        _package = package;
        QueueSend();
    }

    protected override void OnSend()
    {
        _parent.OnElementValueChangedThrottled(_package.Address, _package.Value);
    }
}
