/*
 * Asynchronous processor that adds a Process overload taking one dataflow task.
 */
namespace Selmerel.Transfer
{
    public interface IAsyncSetProcessor : IAsyncProcessor
    {
        void Process(IDataflowTask task);
    }
}
