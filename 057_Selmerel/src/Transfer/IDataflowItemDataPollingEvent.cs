/*
 * Polling event action that creates a processor and exposes a polling interval in seconds and a
 * maximum number of concurrent readers.
 */
namespace Selmerel.Transfer
{
    public interface IDataflowItemDataPollingEvent : IFlowItemData, ICreatesProcessor
    {
        int MaxConcurrentReaders { get; }
        int PollingIntervalInSeconds { get; set; }
    }
}
