/*
 * Samples Windows performance counters for total processor time and available megabytes, and
 * combines them with total memory into a HardwareResourceInfo snapshot. GetHardwareResourceInfo
 * calls each getter in turn, so one call blocks for about a second while the CPU is sampled and
 * reads the available-memory counter twice. Any exception makes it return null rather than a
 * partly filled result. The instance owns both counters and releases them through the dispose
 * pattern.
 */
using System.Diagnostics;

// ReSharper disable once CheckNamespace

namespace Selmerel.Transfer.Server;

public partial class HardwareResourceWindows : IHardwareResourceService
{
    private readonly PerformanceCounter _cpuCounter = new("Processor", "% Processor Time", "_Total");
    private readonly PerformanceCounter _ramCounter = new("Memory", "Available MBytes");

    public HardwareResourceInfo GetHardwareResourceInfo()
    {
        try
        {
            var info = new HardwareResourceInfo
            {
                CpuUsage = GetCpuUsage(),
                MemoryUsage = GetMemoryUsage(),
                TotalMemory = GetTotalMemory(),
                AvailableMemory = GetAvailableMemory()
            };

            return info;
        }
        catch (Exception)
        {
            return null;
        }
    }

    public double GetCpuUsage()
    {
        // A rate counter needs two readings spaced apart, so the first value is discarded and the
        // second, taken a second later, is the average over that interval.
        _cpuCounter.NextValue();
        Thread.Sleep(1000);
        return _cpuCounter.NextValue();
    }

    public double GetMemoryUsage()
    {
        var total = GetTotalMemory();
        var available = GetAvailableMemory();

        // Example: total 16 GiB and available 4 GiB give 12 GiB used, and 12 / 16 * 100 = 75.
        return (double)(ulong)((long)total - available) / total * 100;
    }

    public long GetAvailableMemory()
    {
        return (long)_ramCounter.NextValue() * 1024 * 1024;
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
        if (!disposing)
            return;

        _cpuCounter?.Dispose();
        _ramCounter?.Dispose();
    }

    ~HardwareResourceWindows()
    {
        Dispose(false);
    }
}
