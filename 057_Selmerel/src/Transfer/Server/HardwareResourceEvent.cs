// ReSharper disable once CheckNamespace

using Selmerel.Events;

namespace Selmerel.Transfer.Server;
/// <summary>
/// Resource event carrying one hardware usage sample; whether it is built from a resource name or
/// copied from an existing ResourceEvent, the supplied info is stored unchanged.
/// </summary>
public class HardwareResourceEvent : ResourceEvent
{
    public HardwareResourceInfo ResourceInfo { get; set; }

    [Obsolete("Only for reflection. Do not use.", true)]
    public HardwareResourceEvent()
    {
    }

    public HardwareResourceEvent(string resourceName, HardwareResourceInfo resourceInfo) : base(resourceName)
    {
        ResourceInfo = resourceInfo;
    }

    public HardwareResourceEvent(ResourceEvent baseEvent, HardwareResourceInfo resourceInfo) : base(baseEvent)
    {
        ResourceInfo = resourceInfo;
    }

    public override IEnumerable<(string Name, string Value)> GetEventDataItems()
    {
        // Adds CPU and memory usage to the base items, named ResourceInfo.CpuUsage and
        // ResourceInfo.MemoryUsage; TotalMemory and AvailableMemory are not emitted, and
        // ResourceInfo must be set before this is called.
        return base.GetEventDataItems().Concat(
        [
            Item(ResourceInfo.CpuUsage, nameof(ResourceInfo)            + "." + nameof(ResourceInfo.CpuUsage)),
            Item(ResourceInfo.MemoryUsage, nameof(ResourceInfo)         + "." + nameof(ResourceInfo.MemoryUsage))
        ]);
    }
}
