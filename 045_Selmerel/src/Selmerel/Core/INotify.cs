/*
 * Receives a message together with a string that names its source.
 */
namespace Selmerel.Core;

public interface INotify
{
    void Notify(string source, string message);
}
