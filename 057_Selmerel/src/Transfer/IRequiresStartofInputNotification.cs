/*
 * Receives the runtime context as processing starts.
 */
namespace Selmerel.Transfer
{
    public interface IRequiresStartofInputNotification
    {
        void OnStarting(ApiRuntimeContext runtimeContext);
    }
}
