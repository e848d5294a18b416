/*
 * Server component that samples hardware usage and publishes each sample as a
 * HardwareResourceEvent through the context event manager. It takes one sample as soon as it
 * starts and another on each Pulse, with PulseCount set to 10. A null sample from the hardware
 * service is skipped without raising anything. The event is named after the machine, or
 * "HardwareResourceInfo" when the machine name cannot be read.
 */
using Selmerel.Core;
using Selmerel.Events;
namespace Selmerel.Transfer.Server;

public class ServerComponentResourceMonitor : ServerComponentBase, IServerResourceMonitor
{
    protected override ServerComponentTypes ComponentType => ServerComponentTypes.ResourceMonitor;
    private IHardwareResourceService ResourceMonitor { get; set; }

    public ServerComponentResourceMonitor(IServerComponentHost host) : base(host, null)
    {
        PulseCount = 10;
        ResourceMonitor = new HardwareResourceWindows();
    }

    protected override void Dispose(bool disposing)
    {
        base.Dispose(disposing);
        ResourceMonitor.Dispose();
    }

    protected override void OnStart()
    {
        base.OnStart();
        Pulse();
    }

    protected override void Pulse()
    {
        var info = ResourceMonitor.GetHardwareResourceInfo();
        if (info == null)
            return;

        var @event = new HardwareResourceEvent(GetMachineName() ?? "HardwareResourceInfo", info);
        JaldaLinContext.EventManager.RaiseEvent(@event);
    }

    private static string? GetMachineName()
    {
        try
        {
            return Environment.MachineName;
        }
        catch (Exception)
        {
            return null;
        }
    }
}
