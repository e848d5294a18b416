/*
 * Copies a source stream to a destination stream on two threads. A reader thread fills buckets
 * taken from one queue and hands them to a second queue, and a writer thread writes each bucket
 * and returns it, so the two buckets seeded by Start circulate between the queues. State,
 * ErrorInfo and BytesCopied are shared by both threads and the caller, and Cancel or a failure
 * sets State and marks both queues done. The writer finishes by closing the destination, deleting
 * it on cancel or error, and raising CopyCompleted.
 */
using Selmerel.Core;
using static Selmerel.Localization.Localizable;

using System;
using System.IO;
using System.Threading;

namespace Selmerel.Core;

public class FileCopy : IDisposable
{

    /// <summary>
    /// The paths are assigned before validation because the error messages are built from the
    /// SourceFilePath and DestinationFilePath properties.
    /// </summary>
    public FileCopy(string source, string destination)
    {
        SourceFilePath = source;
        DestinationFilePath = destination;
        ValidateFilePaths(source, destination);
    }

    /// <summary>
    /// Skips validation, so both path properties stay null; Read and Write keep these streams and
    /// open no file.
    /// </summary>
    public  FileCopy(Stream source, Stream destination)
    {
        _Source = source;
        _Destination = destination;
    }

    private Stream? _Destination;

    private Stream? _Source;

    public string SourceFilePath { get; }
    public string DestinationFilePath { get; }
    public virtual long SourceLength { get; set;  }
    public ErrorInfo ErrorInfo { get; private set; }

    public CopyState State { get; private set; }

    /// <summary>
    /// Both worker loops poll this, so a cancel or a failure on either thread stops the other loop
    /// at its next pass.
    /// </summary>
    public bool Terminated =>
        State is CopyState.Canceled or CopyState.Error;

    private readonly BucketQueue _ReaderQueue = new BucketQueue();
    private readonly BucketQueue _WriterQueue = new BucketQueue();
    public long BytesCopied { get; private set; }

    public int PercentCopied
    {
        get
        {
            if (BytesCopied != 0 && SourceLength != 0)
            {
                // Integer percentage: 250 of 1000 bytes gives 25. It stays 0 while SourceLength is
                // unknown, as for a source that cannot seek.
                return Convert.ToInt32((BytesCopied * 100) / SourceLength);
            }

            return 0;
        }
    }

    public bool WriterClosed;

    public DateTime Started { get; private set; }

    public TimeSpan TimeRemaining
    {
        get
        {
            TimeSpan time = DateTime.Now - Started;
            long lTimeRemaining = time.Ticks;
            long lPrevione = 0;
            if (PercentCopied != 0)
                lPrevione = (lTimeRemaining / PercentCopied) * 100 - lTimeRemaining;
            return new TimeSpan(lPrevione);
        }
    }


    public void Dispose()
    {
        _Source?.Close();
        _Destination?.Close();
    }

    private void ValidateFilePaths(string source, string destination)
    {
        ValidateSourceFilePath(source);
        ValidateDestinationFilePath(destination);
    }

    protected virtual void ValidateDestinationFilePath(string destination)
    {
        if (string.IsNullOrEmpty(destination) || !Common.IsFilePathValid(destination))
        {
            throw new CPException(string.Format(Messages.DestinationFilePathP0IsInvalid.Text, DestinationFilePath));
        }
    }

    protected virtual void ValidateSourceFilePath(string source)
    {
        if (string.IsNullOrEmpty(source) || !Common.IsFilePathValid(source))
        {
            throw new CPException(string.Format(Messages.SourceFilePathP0IsInvalid.Text, SourceFilePath));
        }
    }

    /// <summary>
    /// The buckets are queued before the threads start so the reader has buffers to fill, and the
    /// method returns without waiting for the threads.
    /// </summary>
    public void Start()
    {
        Started = DateTime.Now;

        InitializeBuckets();

        StartThreads();
    }

    private void StartThreads()
    {
        State = CopyState.Running;

        var readerThread = new Thread(Read);

        readerThread.Name = "FileCopy Reader";

        readerThread.Start();

        var writerThread = new Thread(Write);

        writerThread.Name = "FileCopy Writer";

        writerThread.Start();
    }

    private void InitializeBuckets()
    {
        // With two buckets, the reader can fill one while the writer writes the other.
        _ReaderQueue.Add(new Bucket(64));
        _ReaderQueue.Add(new Bucket(64));
    }

    public void Read()
    {
        try
        {
            bool isLastBucket = false;

            _Source ??= GetSourceStream();

            if (_Source.CanSeek)
            {
                SourceLength = _Source.Length;
            }

            while (!isLastBucket && !Terminated)
            {
                var bucket = _ReaderQueue.Remove();

                // A null bucket ends the loop without flagging a last bucket.
                if (bucket == null)
                    break;

                // At the end of the stream the last bucket handed over is empty and only carries
                // the end flag.
                bucket.IsLastBucket = isLastBucket = !ReadData(bucket);

                _WriterQueue.Add(bucket);
            }
        }
        catch (Exception ex)
        {
            // Stopping the queues also stops the writer, whose cleanup then deletes the
            // destination.
            State = CopyState.Error;

            ErrorInfo = new ErrorInfo(ex);

            StopQueues();
        }
        finally
        {
            _Source?.Close();
        }
    }

    protected virtual Stream GetSourceStream()
    {
        return new FileStream(SourceFilePath, FileMode.Open, FileAccess.Read, FileShare.Read);
    }


    private void Write()
    {
        try
        {
            _Destination ??= GetDestinationStream();

            while (!Terminated)
            {
                var bucket = _WriterQueue.Remove();

                if (bucket == null)
                    break;

                var isLastBucket = bucket.IsLastBucket;

                WriteData(bucket);

                // The last bucket is not returned, since the reader has already stopped.
                if (isLastBucket)
                    break;


                _ReaderQueue.Add(bucket);
            }

            // Only a copy that is still running becomes Completed; a cancel or an error set in the
            // meantime is kept.
            if (State == CopyState.Running)
            {
                State = CopyState.Completed;
            }
        }
        catch (Exception ex)
        {
            ErrorInfo = new ErrorInfo(ex);
            State = CopyState.Error;
        }
        finally
        {
            // The destination is closed before it is deleted, and State and WriterClosed are final
            // before CopyCompleted is raised.
            _Destination?.Close();

            DeleteDestinationIfError();

            WriterClosed = true;

            OnCopyCompleted();

            StopQueues();
        }
    }

    public event EventHandler<FileCopyEventArgs> CopyCompleted;


    /// <summary>
    /// Handlers run on the writer thread.
    /// </summary>
    protected virtual void OnCopyCompleted()
    {
        if (CopyCompleted == null)
            return;

        var args = new FileCopyEventArgs()
        {
            ErrorInfo = ErrorInfo,
            BytesCopied = BytesCopied,
            CopyState = State
        };


        CopyCompleted(this, args);
    }

    protected virtual Stream GetDestinationStream()
    {
        return new FileStream(DestinationFilePath, FileMode.Create, FileAccess.Write, FileShare.None);
    }

    protected virtual void DeleteDestinationIfError()
    {
        try
        {
            if (State is CopyState.Canceled or CopyState.Error)
            {
                DeleteDestination();
            }
        }
        catch (Exception ex)
        {
            // A failed delete turns even a canceled copy into an error.
            State = CopyState.Error;

            ErrorInfo = new ErrorInfo(ex);
        }
    }

    protected virtual void DeleteDestination()
    {
        FilePath.DeleteFile(DestinationFilePath, null);
    }


    private void WriteData(Bucket bucket)
    {
        if (bucket.Count == 0)
            return;

        _Destination.Write(bucket.Bytes, 0, (int)bucket.Count);

        // If the destination cannot seek, the source position is used instead, and if neither can
        // seek, BytesCopied keeps its last value.
        if (_Destination.CanSeek)
        {
            BytesCopied = _Destination.Position;
        }
        else
        {
            if (_Source.CanSeek)
            {
                BytesCopied = _Source.Position;
            }
        }
    }

    private bool ReadData(Bucket bucket)
    {
        bucket.Count = _Source.Read(bucket.Bytes, 0, bucket.Bytes.Length);

        if (bucket.Count == 0)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Returns at once; the threads stop on the Canceled state or on the done queues, and the
    /// writer then deletes the partial destination.
    /// </summary>
    public void Cancel()
    {
        State = CopyState.Canceled;
        StopQueues();
    }

    private void StopQueues()
    {
        _ReaderQueue.Done = true;
        _WriterQueue.Done = true;
    }
}
