namespace Selmerel.DataTransfer;

/// <summary>
/// Counters describing the outcome of bulk insert batches.
/// </summary>
public record BulkInsertMetrics
{
    /// <summary>Total batches attempted.</summary>
    public long TotalBatches { get; set; }

    /// <summary>Batches that succeeded.</summary>
    public long SuccessfulBatches { get; set; }

    /// <summary>Batches that failed.</summary>
    public long FailedBatches { get; set; }

    /// <summary>Number of batch-level retries performed.</summary>
    public long RetriedBatches { get; set; }

    /// <summary>Number of times a batch was split.</summary>
    public long SplitBatches { get; set; }

    /// <summary>Number of batches that fell back to per-row inserts.</summary>
    public long IndividualFallbacks { get; set; }

    /// <summary>Jobs sent to the dead-letter destination.</summary>
    public long DeadLetterJobs { get; set; }

    /// <summary>Percentage of batches that succeeded, 0-100. Zero when none attempted.</summary>
    public double SuccessRate =>
        TotalBatches > 0 ? (double)SuccessfulBatches / TotalBatches * 100.0 : 0.0;
}
