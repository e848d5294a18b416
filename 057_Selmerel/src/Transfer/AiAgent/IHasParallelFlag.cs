namespace Selmerel.Transfer.AiAgent;

/// <summary>
/// Any object which defines whether the execution
/// requires separate handling
/// </summary>
public interface IHasParallelFlag
{
    /// <summary>
    /// Whether the sucessors of this
    /// node run sequentially or in parallel.
    /// </summary>
    bool IsParallel { get; }
}
