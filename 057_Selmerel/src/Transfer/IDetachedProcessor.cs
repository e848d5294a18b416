/*
 * Processes a call by name with an object argument array and returns an object.
 */
namespace Selmerel.Transfer
{
    public interface IDetachedProcessor
    {
        object Process(string name, object[] args);
    }
}
