/*
 * Copies a file or stream to a destination on two threads that pass reusable buffers ("buckets")
 * back and forth through two queues. OnStart puts two empty buckets in the reader queue and then
 * launches the threads. Read fills a bucket from the source and adds it to the writer queue. Write
 * drains it to the destination and returns it to the reader queue. A read of zero bytes marks a
 * bucket as last, which ends both loops. State, the byte counters and ErrorInfo are written by the
 * worker threads and read by GetProgressInfo and RunAndWaitToComplete.
 */
using System;
using System.IO;
using System.Threading;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Core.Files
{
    public class FSCopy : Processor, IFSProgressInfoProvider
    {
        /// <summary>
        /// Empty buckets waiting to be filled: seeded with two by InitializeBuckets and refilled by
        /// Write after each bucket is written out.
        /// </summary>
        readonly BucketQueue _ReaderQueue = new BucketQueue();
        /// <summary>
        /// Filled buckets in the order Read added them, so the destination receives the data in
        /// source order.
        /// </summary>
        readonly BucketQueue _WriterQueue = new BucketQueue();
        public int BufferSizeInKBytes = 256;
        /// <summary>
        /// Set by Write when copying ends; GetProgressInfo reports it only in the Completed state.
        /// </summary>
        DateTime CompletionTime;

        protected Stream Reader;
        protected Stream Writer;

        /// <summary>
        /// The properties are assigned before validation because the error messages are formatted
        /// from SourceFilePath and DestinationFilePath. The streams stay null and are opened by
        /// Read and Write.
        /// </summary>
        public FSCopy(string source, string destination)
        {
            SourceFilePath = source;
            DestinationFilePath = destination;
            ValidateFilePaths(source, destination);
        }


        /// <summary>
        /// The given streams are used directly and are disposed by the using blocks in Read and
        /// Write when copying ends.
        /// </summary>
        public FSCopy(Stream source, Stream destination)
        {
            Reader = source;
            Writer = destination;
        }

        public FSCopy() { }

        /// <summary>
        /// Source file path
        /// </summary>
        public string SourceFilePath { get; }

        /// <summary>
        /// Destination file path
        /// </summary>
        public string DestinationFilePath { get; }

        /// <summary>
        /// Length of the source
        /// </summary>
        public virtual long SourceLength { get; set; }

        /// <summary>
        /// Current state of File Copy
        /// </summary>
        public CopyState State { get; set; }

        /// <summary>
        /// Number of bytes copied
        /// </summary>
        public long BytesCopied { get; set; }

        /// <summary>
        /// Number of bytes read
        /// </summary>
        public long BytesRead { get; set; }

        /// <summary>
        /// Percentage of file copied
        /// </summary>
        public int PercentCopied
        {
            get
            {
                // Integer division truncates: 767 bytes copied of 1024 gives 74. An unknown length
                // of zero reports 0.
                if (BytesCopied != 0 && SourceLength != 0)
                    return Convert.ToInt32(((BytesCopied * 100) / SourceLength));
                return 0;
            }
        }

        /// <summary>
        /// Time at which the file copy was initiated
        /// </summary>
        public DateTime Started { get; set; }

        /// <summary>
        /// Approximate time remaining to complete copy
        /// </summary>
        public TimeSpan TimeRemaining
        {
            get
            {
                var timeElapsed = DateTime.Now - Started;
                var long_ticks = timeElapsed.Ticks;

                long remTicks = 0;

                // Extrapolates from elapsed time. For example, 10 s elapsed at 25% gives 10/25*100
                // - 10 = 30 s remaining. At 0% it returns a zero TimeSpan.
                if (PercentCopied != 0)
                    remTicks = (long_ticks / PercentCopied) * 100 - long_ticks;

                var rem = new TimeSpan(remTicks);

                return rem;
            }
        }

        #region IFSProgressInfoProvider
        public FSProgressInfo GetProgressInfo()
        {
            var info = new FSProgressInfo
            {
                Operation = Strings.Copy,
                State = State,
                TotalBytes = SourceLength,
                BytesCopied = BytesCopied,
                StartTime = Started,
                ErrorInfo = ErrorInfo
            };

            // Other states leave CompletionTime at its default in the returned info.
            if (State == CopyState.Completed)
            {
                info.CompletionTime = CompletionTime;
            }

            return info;
        }
        #endregion

        #region Public

        void ValidateFilePaths(string source, string destination)
        {
            ValidateSourceFilePath(source);
            ValidateDestinationFilePath(destination);
        }

        protected virtual void ValidateDestinationFilePath(string destination)
        {
            // Throws CPException for a null or empty path, or one that Common.IsFilePathValid
            // rejects.
            if (string.IsNullOrEmpty(destination) || !Common.IsFilePathValid(destination))
                throw new CPException(string.Format(Messages.DestinationFilePathP0IsInvalid.Text, DestinationFilePath));
        }

        protected virtual void ValidateSourceFilePath(string source)
        {
            if (string.IsNullOrEmpty(source) || !Common.IsFilePathValid(source))
                throw new CPException(string.Format(Messages.SourceFilePathP0IsInvalid.Text, SourceFilePath));
        }


        /// <summary>
        /// Begin the copy asynchronously
        /// </summary>
        protected override void OnStart()
        {
            Started = DateTime.Now;
            State = CopyState.Running;

            InitializeBuckets();
            StartThreads();
        }

        /// <summary>
        /// Run and wait for the copy action to complete
        /// </summary>
        /// <param name="action">Action to run at every interval. e.g.: update UI with progress</param>
        public void RunAndWaitToComplete(Action<FSProgressInfo> action)
        {
            // Polls every 50 ms until State leaves Running (Completed, Error or Canceled) or
            // termination starts. Starting from DateTime.MinValue makes the first progress
            // callback fire on the first pass. After that it fires at most about once per second.
            Start();
            var lastActivityTime = DateTime.MinValue;
            while (!IsTerminating && State == CopyState.Running)
            {
                if (action != null)
                {
                    if ((DateTime.Now - lastActivityTime).TotalSeconds > 1)
                    {
                        lastActivityTime = DateTime.Now;
                        action(GetProgressInfo());
                    }
                }
                Thread.Sleep(50);
            }

            // A final report shows the end state even when the loop ended before another second
            // had passed.
            action?.Invoke(GetProgressInfo());
        }
        #endregion

        #region Private
        void StartThreads()
        {
            State = CopyState.Running;
            var read = new Thread(Read) {Name = "FileCopy Reader"};
            read.Start();

            var write = new Thread(Write) {Name = "FileCopy Writer"};
            write.Start();
        }

        /// <summary>
        /// Create 2 buckets, fill the initial queue with them
        /// </summary>
        void InitializeBuckets()
        {
            // With two buckets, reading the next chunk can overlap with writing the previous one.
            _ReaderQueue.Add(new Bucket(BufferSizeInKBytes));
            _ReaderQueue.Add(new Bucket(BufferSizeInKBytes));
        }

        #region Performance Optimization on 01/06/15
        public void Read()
        {
            try
            {
                var lastBucket = false;

                // Opens the source file only when no stream was supplied. Either way, the stream
                // is disposed when reading ends.
                using (var reader = Reader ?? (Reader = GetSourceStream()))
                {
                    // For a non-seekable source, SourceLength keeps whatever value it already had.
                    // If that is zero, PercentCopied stays 0.
                    if (Reader?.CanSeek == true)
                        SourceLength = Reader.Length;

                    while (!lastBucket && !IsTerminating)
                    {
                        var bucket = _ReaderQueue.Remove();
                        // A null bucket ends reading.
                        if (bucket is null) break;

                        // A read of zero bytes means the end of the source. That empty bucket is
                        // still passed on, so Write sees IsLastBucket. An empty source therefore
                        // sends one empty, last bucket.
                        bucket.IsLastBucket = lastBucket = ReadData(bucket) == 0;

                        BytesRead += bucket.Count;
                        _WriterQueue.Add(bucket);
                    }
                }
            }
            catch (Exception ex)
            {
                // Marking Error and stopping both queues lets Write leave its loop and raise
                // completion.
                State = CopyState.Error;
                ErrorInfo = new ErrorInfo(ex);
                StopQueues();
            }
        }
        #endregion Performance Optimization on 01/06/15

        protected virtual Stream GetSourceStream()
        {
            return new FileStream(SourceFilePath, FileMode.Open, FileAccess.Read, FileShare.Read);
        }

        void Write()
        {
            try
            {
                // Opens the destination file only when no stream was supplied. It is disposed when
                // writing ends.
                using (var writer = Writer ?? (Writer = GetDestinationStream()))
                {
                    while (!IsTerminating)
                    {
                        var bucket = _WriterQueue.Remove();
                        if (bucket is null) break;

                        var lastBucket = bucket.IsLastBucket;

                        BytesCopied += WriteData(bucket);

                        // The last bucket is not returned to the reader queue because Read has
                        // already stopped.
                        if (lastBucket) break;

                        _ReaderQueue.Add(bucket);
                    }

                }

                CompletionTime = DateTime.Now;
                // Only a Running copy becomes Completed, so an Error or Canceled state set by
                // another thread is kept.
                if (State == CopyState.Running)
                    State = CopyState.Completed;
            }
            catch (Exception ex)
            {
                ErrorInfo = new ErrorInfo(ex);
                State = CopyState.Error;
            }
            finally
            {
                // Runs after success or failure. It stops both queues so Read's loop can end,
                // stamps the end time, and signals completion.
                StopQueues();
                CompletionTime = DateTime.Now;
                RaiseCompleted();
            }
        }

        public event EventHandler<FileCopyEventArgs> CopyCompleted;

        protected virtual void OnCompleted()
        {
            // Nothing is built when no handler is attached.
            if (CopyCompleted == null)
                return;
            var args = new FileCopyEventArgs
            {
                ErrorInfo = ErrorInfo,
                BytesCopied = BytesCopied,
                CopyState = State
            };
            CopyCompleted(this, args);
        }

        protected virtual Stream GetDestinationStream()
        {
            // FileMode.Create overwrites an existing destination. FileShare.None keeps other
            // openers out while the copy runs.
            return new FileStream(DestinationFilePath, FileMode.Create, FileAccess.Write, FileShare.None);
        }

        /// <summary>
        /// Simple write data from bucket to destination
        /// </summary>
        /// <param name="bucket"></param>
        /// <returns></returns>
        internal virtual long WriteData(Bucket bucket)
        {
            // Skips the zero-length final bucket.
            if (bucket.Count == 0)
                return 0;
            // The cast to int holds because Count was set by a single Read into this buffer.
            Writer.Write(bucket.Bytes, 0, (int)bucket.Count);
            return bucket.Count;
        }

        /// <summary>
        /// Simple read data from source to bucket
        /// </summary>
        /// <param name="bucket"></param>
        /// <returns></returns>
        internal virtual long ReadData(Bucket bucket)
        {
            // A read may return fewer bytes than the buffer holds before the end of the source;
            // only 0 ends the copy.
            bucket.Count = Reader.Read(bucket.Bytes, 0, bucket.Bytes.Length);
            return bucket.Count;
        }
        #endregion

        #region Processor
        protected override void OnTerminate()
        {
            // Canceled is set before the queues stop, so Write's completion check leaves this
            // state unchanged.
            State = CopyState.Canceled;
            StopQueues();
        }

        protected override void OnClose()
        {
            StopQueues();
            base.OnClose();
        }

        void StopQueues()
        {
            // Setting Done on both queues is the shared stop signal for the reader and the writer.
            _ReaderQueue.Done = true;
            _WriterQueue.Done = true;
        }
        #endregion
    }
}
