/*
 * Accepts runtime trace items one at a time through Write.
 */
namespace Selmerel.Core;

public interface IRtTraceWriter
{
    void Write(TraceItemRt item);
}
