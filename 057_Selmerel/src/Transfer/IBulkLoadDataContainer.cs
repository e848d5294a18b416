/*
 * Flow processor that takes records through Write, reports its written count, open state and
 * length, and is cleaned up with Cleanup.
 */
namespace Selmerel.Transfer
{
    internal interface IBulkLoadDataContainer : IFlowProcessor
    {
        int WrittenCount { get; }

        bool IsOpen { get; }

        long Length { get; }

        void Write(RecordObject obj);

        void Cleanup();
    }
}
