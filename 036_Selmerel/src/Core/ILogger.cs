/*
 * Logging contract with a message overload, a parameterless Log and a Wait call.
 */
namespace Selmerel.Core;

public interface ILogger
{
    void Log(string message);

    void Log();
    void Wait();
}
