/*
 * Processes any number of objects, returning one object, and can be stopped.
 */
namespace Selmerel.Transfer.Server
{
    public interface IRDataflowPipeline
    {
        object Process(params object[] objectData);
        void Stop();
    }
}
