using Selmerel.Core;

namespace Selmerel.Transfer
{
    public interface ICreatesEventListener : IDataflowItemData, ICreatesProcessor
    {
        IProcessor CreateEventListener();
    }
}
