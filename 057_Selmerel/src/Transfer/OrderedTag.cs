namespace Selmerel.Transfer
{
    /// <summary>
    /// Helper is used in <see cref="UnPartitionData" />. It guarantees the order of the arriving partitioned and threaded messages.
    /// </summary>
    sealed record OrderedTag(long Sequence, IDataflowTask Task)
    {
    }
}
