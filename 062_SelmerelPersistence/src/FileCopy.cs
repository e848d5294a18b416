/*
 * Copies a file on two background threads that pass two 64 KB buckets between a reader queue and a
 * writer queue: the reader fills an empty bucket from the source and queues it for the writer,
 * which writes it and hands it back, until a bucket marked last arrives. State, ErrorInfo and
 * BytesCopied are shared by both threads and the caller. Cancel, or an error on either thread,
 * sets Done on the queues so a waiting Remove returns null. The writer ends by closing the
 * destination, deleting it after an error or cancel, and raising CopyCompleted.
 */
using System;
using System.IO;
using System.Threading;

using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Persistence
{
	/// <summary>
	/// Provides simple copying capability, that runs on a background thread. With this class, you can cancel the copy operation when you want.
	/// </summary>
	public class FileCopy
	{
		public FileCopy(string source, string destination)
		{
			SourceFilePath = source;
			DestinationFilePath = destination;

			if (string.IsNullOrEmpty(source) || !Common.IsFilePathValid(source))
				throw new CPException(string.Format(Localizable.Messages.SourceFilePathP0IsInvalid.Text, SourceFilePath));

			if (string.IsNullOrEmpty(destination) || !Common.IsFilePathValid(destination))
				throw new CPException(string.Format(Localizable.Messages.DestinationFilePathP0IsInvalid.Text, DestinationFilePath));
		}

		public string SourceFilePath { get; }
		public string DestinationFilePath { get; }
		public virtual long SourceLength { get; set; }

		public ErrorInfo ErrorInfo { get; private set; }

		public CopyState State { get; private set; }

		public bool Terminated
		{
			get
			{
				var state = State;
				return state == CopyState.Error || state == CopyState.Canceled;
			}
		}

		public long BytesCopied { get; private set; }

		public int PercentCopied
		{
			get
			{
				// Example: 32,768 of 131,072 bytes gives 25; an empty source leaves BytesCopied at
				// 0 and the result 0.
				if (BytesCopied != 0)
					return Convert.ToInt32((BytesCopied * 100) / SourceLength);

				return 0;
			}
		}

		public DateTime Started { get; private set; }

		public TimeSpan TimeRemaining
		{
			get
			{
				var ellapsedTicks = (DateTime.Now - Started).Ticks;
				Int64 totalTicks = 0;
				// Scales elapsed time by whole percent: 10 s at 25% projects 40 s total, so 30 s
				// remain.
				if (PercentCopied != 0) totalTicks = (((ellapsedTicks / PercentCopied) * 100) - ellapsedTicks);
				return new TimeSpan(totalTicks);
			}
		}

		#region Events

		public EventHandler<FileCopyEventArgs> CopyCompleted;

		#endregion

		public void Start()
		{
			Started = DateTime.Now;
			// Buckets are queued before the threads start, since the reader waits in Remove until
			// one exists.
			InitializeBuckets();
			StartThreads();
		}

		private void StartThreads()
		{
			State = CopyState.Running;
			new Thread(Read) { Name = "FileCopy Reader" }.Start();
			new Thread(Write) { Name = "FileCopy Writer" }.Start();
		}

		private void InitializeBuckets()
		{
			_ReaderQueue.Add(new Bucket(64));
			_ReaderQueue.Add(new Bucket(64));
		}

		public void Read()
		{
			try
			{
				var done = false;
				_Source = GetSourecStream();

				SourceLength = _Source.Length;

				while (!done && !Terminated)
				{
					var bucket = _ReaderQueue.Remove();
					if (bucket == null) break;
					// A zero-byte read still queues its bucket, marked last, so the writer learns
					// the copy has ended.
					bucket.IsLastBucket = done = !ReadData(bucket);
					_WriterQueue.Add(bucket);
				}
			}
			catch (Exception e)
			{
				State = CopyState.Error;
				ErrorInfo = new ErrorInfo(e);
				// Releases a writer waiting in Remove so it runs its cleanup.
				_WriterQueue.Done = true;
			}
			finally
			{
				_Source?.Close();
			}
		}

		protected virtual FileStream GetSourecStream()
		{
			return new FileStream(SourceFilePath, FileMode.Open, FileAccess.Read, FileShare.Read);
		}

		private void Write()
		{
			try
			{
				_Destination = GetDestinationStream();

				while (!Terminated)
				{
					var bucket = _WriterQueue.Remove();
					if (bucket == null) break;
					var lastBucket = bucket.IsLastBucket;
					WriteData(bucket);

					if (lastBucket) break;

					// Returning the bucket lets the reader fill it again; the last bucket is not
					// returned.
					_ReaderQueue.Add(bucket);
				}

				// Keeps a Canceled or Error state set by another thread.
				if (State == CopyState.Running)
					State = CopyState.Completed;
			}
			catch (Exception e)
			{
				ErrorInfo = new ErrorInfo(e);
				State = CopyState.Error;
				_ReaderQueue.Done = true;
			}
			finally
			{
				_Destination?.Close();
				// Deletion runs after closing and before the event, so handlers see any error
				// raised by the deletion.
				DeleteDestinationIfError();
				OnCopyCompleted();
			}
		}

		protected virtual void OnCopyCompleted()
		{
			if (CopyCompleted == null) return;

			var args = new FileCopyEventArgs
			{
				ErrorInfo = ErrorInfo,
				BytesCopied = BytesCopied,
				CopyState = State
			};

			CopyCompleted(this, args);
		}

		protected virtual FileStream GetDestinationStream()
		{
			return new FileStream(DestinationFilePath, FileMode.Create, FileAccess.Write, FileShare.None);
		}

		protected virtual void DeleteDestinationIfError()
		{
			try
			{
				var state = State;
				if (state == CopyState.Error || state == CopyState.Canceled)
					DeleteDestination();
			}
			catch (Exception e)
			{
				State = CopyState.Error;
				ErrorInfo = new ErrorInfo(e);
			}
		}

		protected virtual void DeleteDestination()
		{
			FilePath.DeleteFile(DestinationFilePath, null);
		}

		private void WriteData(Bucket bucket)
		{
			if (bucket.Count == 0) return;

			_Destination.Write(bucket.Bytes, 0, bucket.Count);

			// The destination is created new, so its position equals the total bytes written.
			BytesCopied = _Destination.Position;
		}

		private bool ReadData(Bucket bucket)
		{
			// Read may return fewer bytes than the buffer holds; Count records how many are valid.
			bucket.Count = _Source.Read(bucket.Bytes, 0, bucket.Bytes.Length);
			if (bucket.Count == 0) return false;
			return true;
		}

		public void Cancel()
		{
			State = CopyState.Canceled;
			_ReaderQueue.Done = true;
			_WriterQueue.Done = true;
		}

		#region Fields

		private readonly BucketQueue _ReaderQueue = new BucketQueue();
		private readonly BucketQueue _WriterQueue = new BucketQueue();
		private FileStream _Destination;
		private FileStream _Source;

		#endregion
	}
}
