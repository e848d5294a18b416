/*
 * Creates a processor for a given dataflow runtime context.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
    public interface ICreatesProcessor
    {
        IProcessor CreateProcessor(DataflowRuntimeContext context);
    }
}
