using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer;

/// <summary>
/// A common interface to support aggregate sorting options.
/// </summary>
public interface ISupportSortingOptions
{
    /// <summary>
    /// Case sensitivity used when comparing sort keys.
    /// </summary>
    bool IsCaseSensitive { get; set; }
    
    /// <summary>
    /// Sort method used for aggregation.
    /// </summary>
    AggregateSortType SortType { get; set; }
    
    /// <summary>
    /// Aggregates incrementally, keeping prior results in a file.
    /// </summary>
    bool UseIncrementalAggregate { get; set; }
    
    /// <summary>
    /// Forces a full reload instead of an incremental one.
    /// </summary>
    bool PerformFullLoad { get; set; }
    
    /// <summary>
    /// File holding the incremental aggregate state.
    /// </summary>
    FilePath IncrementalAggregateFilePath { get; set; }

    /// <summary>
    /// Clears the incremental aggregate file.
    /// </summary>
    void ResetFile();
}
