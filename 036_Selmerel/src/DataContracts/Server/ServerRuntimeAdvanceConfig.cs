namespace Selmerel.DataContracts.Server;

/// <summary>
/// Advanced server runtime configuration.
/// </summary>
public class ServerRuntimeAdvanceConfig
{
    /// <summary>
    /// Maximum number of job records that can be held in memory.
    /// Default: 50000
    /// </summary>  
    [ConfigProperty("Job Info", "Records", "Maximum number of job records that can be held in memory. When this limit is reached, the system waits until records are written to the database before accepting more.")]
    public int JobInfoBufferCapacity { get; set; } = 50000;

    /// <summary>
    /// Number of job records that triggers saving to the database.
    /// Default: 100
    /// </summary>
    [ConfigProperty("Job Info", "Records", "Number of job records that triggers saving to the database. Writing occurs when this limit or the flush interval is reached, whichever comes first.")]
    public int JobInfoBatchSize { get; set; } = 100;

    /// <summary>
    /// Time interval that triggers saving to the database.
    /// Default: 500ms
    /// </summary>   
    [ConfigProperty("Job Info", "ms", "Time interval (in milliseconds) that triggers saving to the database. Writing occurs when this time elapses or the batch size is reached, whichever comes first.")]
    public int JobInfoFlushInterval { get; set; } = 500;

    /// <summary>
    /// Maximum number of trace records that can be held in memory.
    /// Default: 10000
    /// </summary>
    [ConfigProperty("Job Trace", "Records", "Maximum number of trace records that can be held in memory. When this limit is reached, the system waits until records are written to storage before accepting more.")]
    public int JobTraceBufferCapacity { get; set; } = 10000;

    /// <summary>
    /// Number of trace records that triggers saving to storage.
    /// Default: 200
    /// </summary>
    [ConfigProperty("Job Trace", "Records", "Number of trace records that triggers saving to storage. Writing occurs when this limit or the flush interval is reached, whichever comes first.")]
    public int JobTraceBatchSize { get; set; } = 200;

    /// <summary>
    /// Time interval that triggers saving to storage.
    /// Default: 500ms
    /// </summary>
    [ConfigProperty("Job Trace", "ms", "Time interval (in milliseconds) that triggers saving to storage. Writing occurs when this time elapses or the batch size is reached, whichever comes first.")]
    public int JobTraceFlushInterval { get; set; } = 500;

    /// <summary>
    /// Maximum number of records that can be held in memory.
    /// Default: 50000
    /// </summary>
    [ConfigProperty("File Drop", "Records", "Maximum number of records that can be held in memory. When this limit is reached, the system waits until records are written to the database before accepting more.")]
    public int PendingFileDropBulkWriterCapacity { get; set; } = 50000;

    /// <summary>
    /// Number of records that triggers saving to the database.
    /// Default: 1000
    /// </summary>
    [ConfigProperty("File Drop", "Records", "Number of records that triggers saving to the database. Writing occurs when this limit or the flush interval is reached, whichever comes first.")]
    public int PendingFileDropBulkWriterBatchSize { get; set; } = 1000;

    /// <summary>
    /// Time interval that triggers saving to the database.
    /// Default: 1000ms
    /// </summary>
    [ConfigProperty("File Drop", "ms", "Time interval (in milliseconds) that triggers saving to the database. Writing occurs when this time elapses, or the batch size is reached, whichever comes first.")]
    public int PendingFileDropBulkWriterFlushInterval { get; set; } = 1000;

    /// <summary>
    /// Number of files checked at once to verify if copying is complete.
    /// Keep this value low to reduce disk thread usage.
    /// Default: 5
    /// </summary>
    [ConfigProperty("File Drop", "Records", "Number of files checked at once to verify if copying is complete. Keep this value low to reduce disk thread usage.")]
    public int DroppedFileProcessingBatchSize { get; set; } = 5;

    /// <summary>
    /// Number of completed file drop jobs queued at once for processing.
    /// Default: 50
    /// </summary>
    [ConfigProperty("File Drop", "Records", "Number of completed file drop jobs queued at once for processing.")]
    public int CompletedFileDropJobDequeueBatchSize { get; set; } = 50;

    /// <summary>
    /// Memory allocated for the file drop watcher to temporarily hold file system event data before processing.
    /// Default: 8KB (max limit is 64KB).
    /// </summary>
    [ConfigProperty("File Drop", "KB", "Memory allocated (in kilobytes) for the file drop watcher to temporarily hold file system event data before processing. Max limit is 64KB.")]
    public int FileDropWatcherInternalBufferSize { get; set; } = 8;

    /// <summary>
    /// Number of jobs picked up from the submission queue for processing at one time.
    /// Default: 5
    /// </summary>
    [ConfigProperty("Job Queue", "Records", "Number of jobs picked up from the submission queue for processing at one time.")]
    public int JobDequeueBatchSize { get; set; } = 5;
}
