/*
 * Disposable source of CPU and memory figures; total memory is unsigned 64-bit while available
 * memory is signed.
 */
using System;

namespace Selmerel.Transfer.Server
{
    public interface IHardwareResourceService:IDisposable
    {
        double GetCpuUsage();
        double GetMemoryUsage();
        UInt64 GetTotalMemory();
        Int64 GetAvailableMemory();
        HardwareResourceInfo GetHardwareResourceInfo();
    }
}
