using System.Collections.Concurrent;
using System.Text.Json;
using Selmerel.Core;
using Selmerel.Core.Files;
using Selmerel.DataContracts;
using Selmerel.DataTransfer.Events;

namespace Selmerel.Events;

/// <summary>
/// Abstract base class for writing events to a file buffer with support for disposal and event queuing.
/// </summary>
public abstract class FileBufferedEventWriter : IEventWriter, IEventConsumer
{
    /// <summary>
    /// Replaced by the stream reset after each batch, so don't cache it elsewhere.
    /// </summary>
    protected StreamWriter FileStream = null!;
    /// <summary>
    /// Bounded by the max buffer size, so Add blocks once that many events wait.
    /// </summary>
    public BlockingCollection<BaseEvent> EventQueue { get; private set; } = null!;
    public FilePath TempFilePath { get; set; } = null!;
    protected CancellationTokenSource? CancellationTokenSource;
    public Task ProcessingCompleted => _processingCompleted.Task;
    private readonly TaskCompletionSource<bool> _processingCompleted = new();
    private readonly TimeSpan _flushInterval;
    private int _maxBufferSize;
    private Task? _consumerTask;
    private bool _disposed;
    /// <summary>
    /// Buffer files are grouped under a folder per service name, made on first use.
    /// </summary>
    protected string TempDirectory { get; } = GetOrCreateTempDirectory();

    private static string GetOrCreateTempDirectory()
    {
        var directory = Path.Combine(TempFileManager.TempDirectory, JaldaLinContext.ServiceName);
        Directory.CreateDirectory(directory);
        return directory;
    }

    /// <summary>
    /// Flow-local flag that is true while the consumer handles an event.
    /// </summary>
    public AsyncLocal<bool> IsWritingEvent { get; } = new();
    public Guid RunId { get; private set; } = Guid.NewGuid();

    /// <summary>
    /// Used by writers that are created without settings of their own.
    /// </summary>
    protected static readonly TimeSpan DefaultFlushInterval = TimeSpan.FromSeconds(5);
    protected const int DefaultMaxBufferSize = 10_000;

    protected FileBufferedEventWriter()
        : this(DefaultFlushInterval, DefaultMaxBufferSize, null)
    {
    }

    protected FileBufferedEventWriter(TimeSpan flushInterval, int maxBufferSize, Guid? runId,
        FilePath? bufferFilePath = null)
    {
        _flushInterval = flushInterval;
        Initialize(maxBufferSize, runId, bufferFilePath);
    }

    /// <summary>
    /// Events seen again within two minutes are dropped by the consumer.
    /// </summary>
    private EventDeduplicator Deduper { get; } = new(TimeSpan.FromMinutes(2));

    /// <summary>
    /// Initializes the writer by setting up necessary resources, including the event queue, file path, and file stream.
    /// </summary>
    /// <param name="maxBufferSize">The maximum number of events the buffer can hold.</param>
    /// <param name="runId">An optional unique run identifier. If not provided, a new identifier is generated.</param>
    /// <param name="bufferFilePath">An optional file path for the event buffer. If not provided, a unique temporary file path is used.</param>
    private void Initialize(int maxBufferSize, Guid? runId, FilePath? bufferFilePath)
    {
        _disposed = false;
        // A new queue each time, as the old one is completed when the consumer restarts.
        EventQueue = new BlockingCollection<BaseEvent>(maxBufferSize);
        if (runId.HasValue)
        {
            RunId = runId.Value;
        }

        // Deletes old buffer files left by earlier runs, except the one being reused, before
        // reading it.
        CleanAllTempFilesExcept(bufferFilePath?.Path);

        TempFilePath = GetFilePath(bufferFilePath?.Path);
        // Must come before the writer opens the file, or the reload would read a file being
        // appended to.
        LoadExistingEventsFromFile();
        _maxBufferSize = maxBufferSize;

        // Append mode keeps the reloaded lines until the first reset rewrites the file.
        FileStream = new StreamWriter(TempFilePath.Path, true) { AutoFlush = false };
        StartConsumerTask();
    }

    /// <summary>
    /// Cleans all temporary event buffer files in the specified temporary directory, excluding those matching the specified buffer file path.
    /// </summary>
    /// <param name="path">The file path which should not be deleted.</param>
    private void CleanAllTempFilesExcept(string? path)
    {
        // Clears all existing event buffer files on start up besides whats defined
        var allFiles = Directory.GetFiles(TempDirectory, "events_buffer*.json");
        // Files still in use throw IOException and are left alone.
        foreach (var file in allFiles)
        {
            if (file == path) continue;
            try
            {
                File.Delete(file);
            }
            catch (IOException)
            {
            }
        }
    }

    /// <summary>
    /// Starts a long-running background task to consume and process events from the queue.
    /// </summary>
    /// <remarks>
    /// This method launches a task that continuously processes events as they are added to the queue until cancellation is requested.
    /// Once the task completes, it ensures proper finalization of operations, including flushing and resetting resources.
    /// </remarks>
    private void StartConsumerTask()
    {
        CancellationTokenSource = new CancellationTokenSource();
        _consumerTask = Task.Factory.StartNew(ConsumeEvents,
            CancellationTokenSource.Token, TaskCreationOptions.LongRunning, TaskScheduler.Default);
        // Only a clean finish triggers this, so a cancelled or faulted consumer is not restarted.
        _consumerTask.ContinueWith(t =>
        {
            if (t.IsFaulted && t.Exception != null)
            {
                Console.WriteLine(t.Exception);
            }

            // After dispose the writer stays stopped instead of rebuilding itself.
            if (_disposed)
            {
                return;
            }

            // Closes the old queue and file, then rebuilds them with the same run and file path,
            // moving events still waiting in the old queue into the new one.
            var oldQueue = EventQueue;
            EventQueue.CompleteAdding();
            FileStream.Flush();
            FileStream.Dispose();

            Initialize(_maxBufferSize, RunId, TempFilePath);
            while (oldQueue.TryTake(out var pending))
            {
                EventQueue.Add(pending);
            }
        }, TaskContinuationOptions.OnlyOnRanToCompletion);
    }

    /// <summary>
    /// Loads existing events from the temporary file and adds them to the event queue for processing.
    /// </summary>
    private void LoadExistingEventsFromFile()
    {
        var filePath = TempFilePath.Path;

        // With no file, nothing is reloaded and the queue starts empty.
        if (!File.Exists(filePath)) return;

        var lines = Array.Empty<string>();
        try
        {
            lines = File.ReadAllLines(filePath);
        }
        catch (IOException)
        {
        }

        // Queued from a background task, as the bounded queue may fill before the consumer starts.
        Task.Run(() =>
        {
            foreach (var line in lines)
            {
                try
                {
                    // Bad or unreadable lines are skipped so one corrupt entry doesn't stop the
                    // reload.
                    var baseEvent = JsonSerializer.Deserialize<BaseEvent>(line);
                    if (baseEvent == null) continue;
                    // Reloaded events go through the verbosity filter again and may be dropped.
                    AddToQueue(baseEvent);
                }
                catch (Exception)
                {
                }
            }
        });
    }

    /// <summary>
    /// Asynchronously disposes resources used by the <see cref="FileBufferedEventWriter"/>.
    /// </summary>
    /// <remarks>
    /// This method ensures that all tasks and resources are completed and released properly,
    /// including canceling operations, waiting for tasks to complete, and cleaning up resources.
    /// </remarks>
    /// <returns>
    /// A ValueTask representing the asynchronous disposal operation.
    /// </returns>
    public async ValueTask DisposeAsync()
    {
        // Set first so the continuation won't restart the consumer during shutdown.
        _disposed = true;
        if (CancellationTokenSource != null)
        {
            await CancellationTokenSource.CancelAsync();
        }

        if (_consumerTask != null)
        {
            // Waits for the consumer so its final flush finishes before the queue is disposed.
            await _consumerTask;
        }

        Dispose(true);
        CancellationTokenSource?.Dispose();
        EventQueue.Dispose();
    }

    /// <summary>
    /// Releases all resources used by the <see cref="FileBufferedEventWriter"/> instance.
    /// </summary>
    public void Dispose()
    {
        _disposed = true;
        Dispose(true);
        CancellationTokenSource?.Dispose();
        EventQueue.Dispose();
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Disposes unmanaged and optionally managed resources used by the instance.
    /// </summary>
    /// <param name="disposing">
    /// A boolean value indicating whether to dispose of managed resources. 
    /// Set to true to dispose of both managed and unmanaged resources, 
    /// or false to dispose only unmanaged resources during finalization.
    /// </param>
    protected virtual void Dispose(bool disposing)
    {
        // Cancelling first stops the consumer before the file it writes to is removed.
        if (disposing)
        {
            CancellationTokenSource?.Cancel();
            try
            {
                // Lets the consumer send its last batch before the file is closed.
                _consumerTask?.Wait();
            }
            catch (AggregateException)
            {
            }
            FileStream.Dispose();
            // Deleting the buffer means events not yet sent are not restored on the next start.
            File.Delete(TempFilePath.Path);
            Deduper.Dispose();
            _disposed = true;
        }
    }

    /// <summary>
    /// Adds a BaseEvent to the queue for processing if the event is not disposed, allowed, and the queue is not marked as complete.
    /// </summary>
    /// <param name="baseEvent">The event to be added to the queue. It must match the required verbosity filter.</param>
    public void AddToQueue(BaseEvent baseEvent)
    {
        // Events whose verbosity flag is not enabled are dropped before queuing.
        if (!JaldaLinContext.EventVerbosity.HasFlag(baseEvent.Verbosity)) return;
        if (_disposed) return;
        // Checks before Add; the catch covers completion that happens between the check and the
        // add.
        if (EventQueue.IsAddingCompleted) return;
        try
        {
            EventQueue.Add(baseEvent);
        }
        catch (InvalidOperationException ex)
        {
            // This may happen if the event service creates an event while shutting down.
            if (JaldaLinContext.IsServer)
            {
                Console.WriteLine(ex.Message);
            }
            else
            {
                JaldaLinContext.EventLogWriter?.Write(ex);
            }
        }
    }

    /// <summary>
    /// Continuously consumes and processes events from the event queue.
    /// </summary>
    /// <remarks>
    /// This method processes events from the <see cref="EventQueue"/> until cancellation is requested
    /// or the queue is completed. It writes the events to a local file buffer and periodically passes
    /// them on to <see cref="Write"/>. When the loop ends, the remaining buffered events are flushed
    /// before the method exits.
    /// </remarks>
    /// <exception cref="InvalidOperationException">Thrown if the consumer is started before the cancellation token source exists.</exception>
    public void ConsumeEvents()
    {
        List<BaseEvent> toSend = new();
        var lastFlush = DateTime.UtcNow;
        if (CancellationTokenSource == null) throw new InvalidOperationException("CancellationTokenSource is null");
        try
        {
            // Blocks while the queue is empty and ends when cancelled or when adding is complete.
            foreach (var dbEvent in EventQueue.GetConsumingEnumerable(CancellationTokenSource.Token))
            {
                // Duplicates are dropped before reaching the buffer file, so they are never sent.
                if (Deduper.IsDuplicate(dbEvent))
                {
                    continue;
                }

                IsWritingEvent.Value = true;

                toSend.Add(dbEvent);
                // Written to the file before any send, so a crash keeps the event for reload.
                WriteToFileBuffer(dbEvent);

                // A batch is sent when it reaches the max size or the flush interval has passed,
                // checked only when an event arrives.
                if (toSend.Count < _maxBufferSize && DateTime.UtcNow - lastFlush < _flushInterval)
                {
                    IsWritingEvent.Value = false;
                    continue;
                }

                FlushAndPersist(toSend);
                toSend.Clear();
                lastFlush = DateTime.UtcNow;
                IsWritingEvent.Value = false;
            }
        }
        catch (OperationCanceledException)
        {
            // NOOP
        }
        catch (Exception e)
        {
            Console.WriteLine(e);
        }
        finally
        {
            // Sends what is left on every exit, including cancellation and errors.
            if (toSend.Count > 0)
            {
                FlushAndPersist(toSend);
            }

            // TrySetResult lets this run again after a restart without throwing.
            _processingCompleted.TrySetResult(true);
        }
    }

    /// <summary>
    /// Generates or returns a file path for storing event buffer data. If a buffer file path is provided, it is used;
    /// otherwise, a new temporary file path is created and returned.
    /// </summary>
    /// <param name="bufferFilePath">The path to the buffer file. If null, a new temporary file path is generated.</param>
    /// <returns>The file path of the event buffer file.</returns>
    private FilePath GetFilePath(string? bufferFilePath)
    {
        // The flag passed with the path is the one FilePath takes as its second argument.
        return new FilePath(
            bufferFilePath ?? Path.Combine(TempDirectory, TempFileManager.GetTempFileName("events_buffer", "json")),
            true);
    }

    /// <summary>
    /// Resets the file stream and passes the provided events on to the writer.
    /// </summary>
    /// <param name="events">A list of events to be written and persisted. Each event contains information to be consumed by child writers.</param>
    private void FlushAndPersist(List<BaseEvent> events)
    {
        // Resets the file before sending, so a batch that fails to send is no longer on disk.
        ResetFileStream();
        Write(events);
    }

    /// <summary>
    /// Resets the file stream by flushing, disposing, deleting, and re-initializing the current file stream instance.
    /// </summary>
    protected virtual void ResetFileStream()
    {
        // Flush and dispose release the file before it is deleted and made again.
        FileStream.Flush();
        FileStream.Dispose();

        var filePath = TempFilePath.Path;

        // Delete old temp file
        if (File.Exists(filePath))
        {
            File.Delete(filePath);
        }


        // Reinitialize the FileStream with a new file
        FileStream = new StreamWriter(filePath, false) { AutoFlush = false };
    }

    /// <summary>
    /// Serializes a <see cref="BaseEvent"/> object to JSON format and writes the serialized string to an event buffer file for later processing in case the app crashed.
    /// </summary>
    /// <param name="baseEventDb">The BaseEvent object to be serialized and stored to the file buffer.</param>
    private void WriteToFileBuffer(BaseEvent baseEventDb)
    {
        // One JSON object per line, matching the line-by-line reload.
        var json = JsonSerializer.Serialize(baseEventDb);
        FileStream.WriteLine(json);
    }

    /// <summary>
    /// Lets subclasses set the source of events before they are sent.
    /// </summary>
    public abstract void SetEventSource(IEnumerable<BaseEvent> baseEvents);
    /// <summary>
    /// Called on the consumer thread; the list is cleared after this returns.
    /// </summary>
    public abstract void Write(List<BaseEvent> baseEvent);
}

/// <summary>
/// Writes events to the server through the current server proxy.
/// </summary>
public class ProxyEventWriter : FileBufferedEventWriter
{
    /// <summary>
    /// Read on each use, so it follows whichever server is current on the client.
    /// </summary>
    public static Core.ITransferServerProxyAsync? Server => JaldaLinContext.Client.Servers.CurrentAsync;

    public override void SetEventSource(IEnumerable<BaseEvent> baseEvents)
    {
        foreach (var baseEvent in baseEvents)
        {
            baseEvent.EventSource = Events.EventSource.Client;
        }
    }

    /// <summary>
    /// Only events with no Source are marked as Client-sourced.
    /// </summary>
    public override void Write(List<BaseEvent> baseEvents)
    {
        // Server Events already set their source
        SetEventSource(baseEvents.Where(baseEvent => string.IsNullOrWhiteSpace(baseEvent.Source)));
        SendToServer(baseEvents);
    }

    /// <summary>
    /// Gives at most three attempts in total.
    /// </summary>
    private const int MaxRetries = 3;
    private static void SendToServer(List<BaseEvent> baseEvents, int retryCount = 0)
    {
        // After the last failed attempt the batch is dropped quietly.
        if (retryCount >= MaxRetries) return;
        // With no current server the batch is dropped and not retried.
        if (Server is null) return;
        
        try
        {
            Server.WriteEventToServer(baseEvents);
        }
        catch (ServiceException)
        {
            retryCount++;
            SendToServer(baseEvents, retryCount);
        }
    }
}
