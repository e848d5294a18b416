/*
 * Disposable sink that writes job trace items one at a time.
 */
namespace Selmerel.Core;

public interface IJobTraceWriter : IDisposable
{
    void Write(TraceItem item);
}
