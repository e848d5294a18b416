/*
 * A process-wide writer that keeps the buffered writer's setup but drops everything it is given:
 * writing, stream reset and event-source tagging do nothing. GetInstance creates it once under a
 * lock, and Dispose clears it so that a later call builds a new one.
 */
using Selmerel.Core;

namespace Selmerel.Events;

public partial class TempFileEventWriter : FileBufferedEventWriter
{
    private static readonly object Lock = new();

    private static TempFileEventWriter? _instance;

    /// <summary>
    /// Settings left null take the defaults of FileBufferedEventWriter.
    /// </summary>
    private TempFileEventWriter(TimeSpan? flushInterval, int? maxBufferSize, Guid? runId, FilePath? bufferFilePath)
        : base(flushInterval ?? DefaultFlushInterval, maxBufferSize ?? DefaultMaxBufferSize, runId, bufferFilePath)
    {
    }

    /// <summary>
    /// The arguments only matter on the first call; once an instance exists, they are ignored. The
    /// lock plus ??= stops two racing first calls from building two writers.
    /// </summary>
    public static TempFileEventWriter GetInstance(
        TimeSpan? flushInterval = null,
        int? maxBufferSize = null,
        Guid? runId = null,
        FilePath? bufferFilePath = null)
    {
        if (_instance != null)
        {
            return _instance;
        }

        lock (Lock)
        {
            _instance ??= new TempFileEventWriter(flushInterval, maxBufferSize, runId, bufferFilePath);
        }

        return _instance;
    }

    public override void Write(List<BaseEvent> baseEvents)
    {
        // Intentionally do nothing for temp writer
    }

    protected override void ResetFileStream()
    {
        // Intentionally do nothing for temp writer
    }

    public override void SetEventSource(IEnumerable<BaseEvent> baseEvents)
    {
        // Intentionally do nothing for temp writer
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            // Cleared first, so the next GetInstance creates a fresh writer with its own
            // arguments.
            _instance = null;
            FileStream.Dispose();
            CancellationTokenSource?.Cancel();
        }
    }
}
