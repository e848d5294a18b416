using System.Collections.Concurrent;
using System.Threading.Channels;
using Selmerel.Core;
using Selmerel.Scheduler;

namespace Selmerel.Transfer
{
    public class FileCopyWatcher : IFileCopyWatcher
    {
        private readonly Channel<(PendingFileDrop, int retryCount)> _fileQueue =
            Channel.CreateUnbounded<(PendingFileDrop, int)>();

        private readonly ConcurrentDictionary<string, byte> _inQueue = new();

        private bool _disposed;

        private readonly TimeSpan _maxDelay = TimeSpan.FromSeconds(16);
        private readonly TimeSpan _baseDelay = TimeSpan.FromMilliseconds(100);
        private Task _processingTask;
        private CancellationTokenSource _cts;

        /// <summary>
        /// Raised when a file copy has completed and the file is ready to be processed
        /// </summary>
        public event Action<PendingFileDrop> FileCopyCompleted;

        /// <summary>
        /// Enqueue a new file to be processed if it is not being processed already.
        /// 
        /// Uses a thread-safe channel to store the file info.
        /// </summary>
        /// <param name="file"></param>
        public bool Enqueue(PendingFileDrop file)
        {
            // A key already in _inQueue is rejected, so one file is never tracked twice; the key
            // stays reserved until CompleteFile removes it.
            if (_disposed || !_inQueue.TryAdd(file.UniqueKey, 0))
                return false;

            // The channel is unbounded, so TryWrite fails only after the writer has been completed
            // by DisposeAsync.
            return _fileQueue.Writer.TryWrite((file, 0));
        }

        public void Start()
        {
            ObjectDisposedException.ThrowIf(_disposed, this);

            // Only one consumer loop may run, since retries are re-queued to the same channel and
            // a second reader would split them.
            if (_processingTask != null)
            {
                throw new InvalidOperationException("Already started");
            }

            _cts = new CancellationTokenSource();
        
            _processingTask = ProcessFilesAsync(_cts.Token);
        }

        private async Task ProcessFilesAsync(CancellationToken stoppingToken)
        {
            // Consumer
            try
            {
                // Files are handled one at a time, so a backoff delay holds up every file queued
                // behind it.
                await foreach (var (file, retryCount) in _fileQueue.Reader.ReadAllAsync(stoppingToken))
                {
                    await ProcessFileWithBackoffAsync(file, retryCount, stoppingToken)
                        .ConfigureAwait(false);
                }
            }
            catch (OperationCanceledException) when (stoppingToken.IsCancellationRequested)
            {
                // Normal shutdown
            }
        }

        private async Task ProcessFileWithBackoffAsync(PendingFileDrop file, int retryCount, CancellationToken token)
        {
            if (IsFileDoneCopying(file))
            {
                CompleteFile(file);
                return;
            }
        
            // Not ready - backoff and re-queue
            var delay = CalculateBackoff(retryCount);
            // Cancellation during the delay ends the loop without re-queueing, so the file's key
            // stays in _inQueue.
            await Task.Delay(delay, token).ConfigureAwait(false);
            
            // The retry goes to the back of the queue, letting other files be checked first.
            await _fileQueue.Writer.WriteAsync((file, retryCount + 1), token).ConfigureAwait(false);
        }

        private void CompleteFile(PendingFileDrop file)
        {
            // The key is released before the event fires, so a handler may enqueue the same file
            // again.
            _inQueue.TryRemove(file.UniqueKey, out _);
            FileCopyCompleted?.Invoke(file);
        }

        private TimeSpan CalculateBackoff(int retryCount)
        {
            // Exponential backoff: 100ms, 200ms, 400ms, 800ms, 1.6s, 3.2s... up to maxDelay
            // The cap is reached at retry 8, where 2^8 * 100ms = 25.6s is cut to 16s; the total
            // then lies between 16s and 17s.
            var delay = TimeSpan.FromMilliseconds(
                Math.Min(Math.Pow(2, retryCount) * _baseDelay.TotalMilliseconds, _maxDelay.TotalMilliseconds));
    
            // Add jitter (0-1000ms) to prevent synchronized retries
            var jitter = TimeSpan.FromMilliseconds(Random.Shared.Next(0, 1000));
        
            return delay + jitter;
        }

        private static bool IsFileDoneCopying(PendingFileDrop file)
        {
            try
            {
                // A missing file counts as done, with IsFileMissing set so the handler can tell it
                // apart.
                if (!FilePath.FileExists(file.DroppedFilePath, file.FileContext))
                {
                    file.IsFileMissing = true;
                    return true;
                }

                // Opening for read succeeds only once no writer holds the file; an IOException
                // here means the copy is still running.
                using (CPFileStream.CreateRead(file.DroppedFilePath, file.FileContext, null))
                {
                    return true;
                }
            }
            catch (DirectoryNotFoundException e)
            {
                // for on-prem case
                file.ErrorInfo = new ErrorInfo(e);
                return true;
            }
            catch (DriveNotFoundException e)
            {
                // for cloud case
                file.ErrorInfo = new ErrorInfo(e);
                return true;
            }
            catch (IOException)
            {
                // most likely file is already being used/copied. Need to re-try in the future.
                return false;
            }
            catch (Exception e)
            {
                // Any other failure is recorded on the file and treated as done, so it is never
                // retried.
                file.ErrorInfo = new ErrorInfo(e);
                return true;
            }
        }

        public async ValueTask DisposeAsync()
        {
            if (_disposed)
                return;

            // Setting the flag first makes Enqueue reject new files during shutdown.
            _disposed = true;

            if (_cts != null)
                await _cts.CancelAsync();
            // Completing the writer lets ReadAllAsync finish even if cancellation were not
            // observed.
            _fileQueue.Writer.TryComplete();
            
            if (_processingTask != null)
            {
                try
                {
                    await _processingTask.ConfigureAwait(false);
                }
                catch (OperationCanceledException)
                {
                    // Expected
                }
            }
        
            _cts?.Dispose();
            GC.SuppressFinalize(this);
        }

        public void Dispose()
        {
            DisposeAsync().AsTask().GetAwaiter().GetResult();
        }
    }
}
