using System;

namespace Selmerel.Transfer.Server;

public partial class HardwareResourceWindows
{
    /// <summary>
    /// The physical memory of the machine in bytes, as the runtime sees it (a container's memory
    /// limit when there is one).
    /// </summary>
    public ulong GetTotalMemory()
    {
        return (ulong)GC.GetGCMemoryInfo().TotalAvailableMemoryBytes;
    }
}
