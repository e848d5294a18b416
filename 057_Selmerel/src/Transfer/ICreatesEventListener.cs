/*
 * Item data that creates a processor and can also create an event listener processor.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
    public interface ICreatesEventListener : IFlowItemData, ICreatesProcessor
    {
        IProcessor CreateEventListener();
    }
}
