/*
 * Unit of AI parallel work that runs asynchronously through Process and is stopped with Terminate.
 */
using System.Threading.Tasks;

namespace Selmerel.Transfer
{
    public interface IAiParallelProcessorItem
    {
        Task Process();

        void Terminate();
    }
}
