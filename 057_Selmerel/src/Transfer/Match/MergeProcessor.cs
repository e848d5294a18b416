namespace Selmerel.Transfer.Match;

class MergeProcessor : ConcurrentQueuedProcessor<MatchGroup>
{
    /// <summary>
    /// Passes 1000 and 1 to the queued processor base.
    /// </summary>
    public MergeProcessor() : base(1000, 1)
    {
    }

    /// <summary>
    /// No merge rules are given, so the group merges to its master record (FieldMergeType.MasterValue).
    /// </summary>
    protected override object ProcessItem(MatchGroup item)
    {
        return item.Records.FirstOrDefault(record => record.RecordType == MatchRecordType.Master)
               ?? item.Records.FirstOrDefault();
    }
}
