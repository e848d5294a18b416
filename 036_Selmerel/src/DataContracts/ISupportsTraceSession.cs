/*
 * Exposes the trace session ID that an object belongs to.
 */
namespace Selmerel.DataContracts;

public interface ISupportsTraceSession
{
    int GetSessionId();
}
