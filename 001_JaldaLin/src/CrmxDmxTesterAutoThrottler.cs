/*
 * Hands auto-mode settings to the tab through the GenericThrottler base. Send overwrites the
 * stored package before queueing, so OnSend delivers the latest one.
 */
namespace JaldaLin;

public class CrmxDmxTesterAutoThrottler : GenericThrottler
{
    private CrmxDmxTesterAutoTab _parent;
    private CrmxDmxTesterAutoThrottlerPackage _package;

    public CrmxDmxTesterAutoThrottler(CrmxDmxTesterAutoTab parent) : base(150)
    {
        _parent = parent;
    }

    public void Send(CrmxDmxTesterAutoThrottlerPackage package)
    {
        _package = package;
        QueueSend();
    }

    protected override void OnSend()
    {
        _parent.OnSend(_package.RgbChase, _package.Speed);
    }
}
