/*
 * Record reader that can be enumerated or pulled one record at a time, with peeking, key matching,
 * progress and read-cost reporting.
 */
using System.Collections;
using Selmerel.Core;

namespace Selmerel.Transfer
{
    public interface IReader : IEnumerable<RecordObject>, IProcessor
    {
        int PercentComplete { get; }

        bool CanProvidePercentComplete { get; }

        List<int> KeyFieldIndexes { get; }

        long ReadCostTicks { get; }

        RecordObject Process();
        RecordObject PeekNextRecord();
        RecordList ProcessForMatchingKey();
    }
}
