namespace Selmerel.Transfer.Match;

class MergeProcessor : ConcurrentQueuedProcessor<MatchGroup>
{
    /// <summary>
    /// Passes 1000 and 1 to the queued processor base.
    /// </summary>
    public MergeProcessor() : base(1000, 1)
    {
    }
}
