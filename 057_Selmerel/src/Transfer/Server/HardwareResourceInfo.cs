// ReSharper disable once CheckNamespace

namespace Selmerel.Transfer.Server;

public class HardwareResourceInfo
{
    public double CpuUsage { get; set; }
    /// <summary>
    /// Percentage of memory in use, 0 to 100.
    /// </summary>
    public double MemoryUsage { get; set; }
    public ulong TotalMemory { get; set; }
    /// <summary>
    /// Bytes, converted from the counter's megabytes.
    /// </summary>
    public long AvailableMemory { get; set; }
}
