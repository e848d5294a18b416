/*
 * Returns records in the order given by an index key file while loading them concurrently from a
 * set of data files. A producer task reads keys in order and queues a placeholder for each in a
 * bounded buffer. It also starts a task per key that fills the placeholder from the data file and
 * offset the key names. The consumer takes placeholders in queue order and waits on each until it
 * is loaded, so output order follows the index file however the loads finish. A null entry marks
 * the end.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.RulesEngine;

namespace Selmerel.Transfer
{
	internal class BufferedSortedRecordReader : BaseReader
	{
		private class ReleasedRecord
		{
            public readonly ObjectKey Key;

			public RecordObject Record;

			/// <summary>
			/// Set in a finally block, so a waiting consumer stops spinning even after a failed
			/// load.
			/// </summary>
			public volatile bool Done;

            public readonly CancellationToken Token;

            public ReleasedRecord(ObjectKey key, CancellationToken token)
			{
				Key = key;
                Token = token;
			}

			/// <summary>
			/// A record filled in after cancellation is treated as not loaded.
			/// </summary>
			public bool IsLoaded() => Record != null && !Token.IsCancellationRequested;
		}

		private readonly string[] DataRecordFilePaths;

		private readonly string IndexKeyFilePath;

		private readonly BlockingCollection<ReleasedRecord> RecordsInBuffer;

		private int _PendingRelease;

		private CancellationTokenSource cancellationTokenSource;

		private IndexKeyReaderFile IndexReader;

		private IndexedRecordReaderSet RecordReaderSet;


		public BufferedSortedRecordReader(string indexKeyFilePath, string[] dataRecordFilePaths, IMetaObject recordMeta, IFlowRuntimeContext context)
		{
			IndexKeyFilePath = indexKeyFilePath;
			DataRecordFilePaths = dataRecordFilePaths;
			
			// At most 2000 placeholders wait in the buffer; when it is full, the producer blocks
			// on Add until the consumer takes one.
			RecordsInBuffer = new BlockingCollection<ReleasedRecord>(new ConcurrentQueue<ReleasedRecord>(), 2000);
            
            Meta = recordMeta;
            Context = context;
		}

		private IMetaObject Meta { get; }

		public override void Open()
		{
			try
			{
				// Shares the context's token source, so cancelling that source stops the producer,
				// the loads and a blocked Take.
				cancellationTokenSource = Context.CancellationTokenSource;

				IndexReader = new IndexKeyReaderFile(IndexKeyFilePath, true, Context);
                IndexReader.UnhandledException += RecordReader_UnhandledException;

				RecordReaderSet = new IndexedRecordReaderSet(DataRecordFilePaths, Meta, Context);
                RecordReaderSet.UnhandledException += RecordReader_UnhandledException;
				// The data files are initialized before the producer starts, since the loads it
				// spawns read from them right away.
				RecordReaderSet.Initialize();

				Task.Factory.StartNew(() => Start(this), cancellationTokenSource.Token, TaskCreationOptions.LongRunning, TaskScheduler.Default);
			}
			catch (Exception e)
			{
				throw new TransferException(e.Message, e);
			}
		}

        private void RecordReader_UnhandledException(object sender, UnhandledErrorEventArgs e)
        {
            base.RaiseUnhandledException(e.ErrorInfo);
        }

        private void Start(object state)
		{

			try
			{

				ObjectKey key;
				while ((key = IndexReader.ReadNext()) != null && !_Terminating && !cancellationTokenSource.IsCancellationRequested)
                {
                    var released = new ReleasedRecord(key, cancellationTokenSource.Token);
					if (!RecordsInBuffer.IsAddingCompleted)
					{
						RecordsInBuffer.Add(released, cancellationTokenSource.Token);
					}
					// Throttles loading: while more than 50 loads are outstanding, the producer
					// polls every 10 ms before starting another.
					while (_PendingRelease > 50 && !cancellationTokenSource.IsCancellationRequested)
					{
						Thread.Sleep(10);
					}

					Interlocked.Increment(ref _PendingRelease);
					Task.Factory.StartNew(ReadReleased, released, cancellationTokenSource.Token);
				}

				// The null entry tells ReadNextRecord that no more records follow.
				RecordsInBuffer.Add(null, cancellationTokenSource.Token);

				// Waits for outstanding loads before the finally block closes the readers they
				// read from.
				while (!_Terminating && _PendingRelease > 0)
				{
					Thread.Sleep(10);
				}
			}
			catch (OperationCanceledException)
			{
				// operation canceled exception is an expected behavior when the outsourced task is cancelled
			}
			catch (Exception e)
			{
				RaiseUnhandledException(e);
            }
            finally
			{
				IndexReader.Close();
				RecordReaderSet.Close();
			}
		}

		private void ReadReleased(object state)
		{
			try
			{
				ReleasedRecord release = (ReleasedRecord)state;
				// Each load takes its data file and offset from the key, and it may run alongside
				// other loads on the same file.
				RecordObject record = RecordReaderSet.Read(release.Key);
				Interlocked.Decrement(ref _PendingRelease);

				release.Record = record;
			}
			catch (Exception e)
			{
                RaiseUnhandledException(e);
            }
			finally
			{
				((ReleasedRecord)state).Done = true;
			}
        }

		protected override void OnTerminate()
		{
			IndexReader?.Terminate();
			RecordReaderSet?.Terminate();
			base.OnTerminate();
		}

		protected override void OnClose()
		{
            IndexReader?.Close();
            RecordReaderSet?.Close();
            
			if (!RecordsInBuffer.IsAddingCompleted) 
                Terminate();
		}

		private bool ReadyToRelease(ReleasedRecord released)
		{
			return released.Record != null;
		}

		protected override RecordObject ReadNextRecord()
		{
			try
			{
				if (_Terminating) return null;
				if (RecordsInBuffer.IsCompleted) return null;

                var released = RecordsInBuffer.Take(cancellationTokenSource.Token);
				if (released == null) return null;

				if (released.Record != null) return released.Record;

				// For example, the buffer holds A then B, and B loads first. Take returns A and
				// this waits for A, so records still come out in index order.
				SpinWait.SpinUntil(() => released.IsLoaded() || released.Done || released.Token.IsCancellationRequested);

				// A failed or cancelled load yields null, which the caller sees as the end of
				// records.
				return released.IsLoaded() ? released.Record : null;
            }
			catch (OperationCanceledException)
			{
				return null;
            }
            catch (Exception e)
            {
                RaiseUnhandledException(e);
            }

            return null;
		}

	}

	internal class IndexedRecordReader : BinaryRecordReader
	{
		private readonly object _Locker = new object();

		public IndexedRecordReader(string indexedDataFilePath, IMetaObject meta, bool deleteFileWhenDone, IFlowRuntimeContext context)
			: base(indexedDataFilePath, meta, deleteFileWhenDone, context)
		{
			// Memory-mapped reading needs both the job's sort option and the global config
			// parameter to be on.
			UseMemoryMappedFile = (context?.Job?.JobOptions.UseMemoryMappedFileForSort ?? false) &&
			                      JaldaLinContext.ConfigParameters.UseMemoryMappedFilesForSort;
		}

		public RecordObject ReadIndexedRecord(long startPosition)
		{
			// Concurrent load tasks share this reader, so the seek and the read must not
			// interleave.
			lock (_Locker)
			{
				if (Stream == null) return null;

				Stream.Position = startPosition;
				RecordObject record = ReadFromFile();
				record.Meta = Meta;
				return record;
			}
		}
	}

	internal class IndexedRecordReaderSet
	{
		private readonly IndexedRecordReader[] Readers;

		public IndexedRecordReaderSet(string[] filePaths, IMetaObject meta, IFlowRuntimeContext context)
		{
            Readers = new IndexedRecordReader[filePaths.Length];
            for (int i = 0; i < filePaths.Length; i++)
            {
                // Each data file is opened with delete-when-done set, so closing the set removes
                // the files.
                Readers[i] = new IndexedRecordReader(filePaths[i], meta, true, context);
                Readers[i].UnhandledException += IndexedRecordReaderSet_UnhandledException;
			}
		}

		private void IndexedRecordReaderSet_UnhandledException(object sender, UnhandledErrorEventArgs e)
		{
			RaiseUnhandledException(e);
		}

        public event EventHandler<UnhandledErrorEventArgs> UnhandledException;
		
        public void RaiseUnhandledException(UnhandledErrorEventArgs args)
        {
            // Without a subscriber, the error is thrown as a TransferException instead.
            if (UnhandledException != null) 
                UnhandledException(this, args);
            else
                throw new TransferException(args.ErrorInfo);
        }

		public void Initialize()
		{
			foreach (IndexedRecordReader reader in Readers)
			{
				reader.Initialize();
			}
		}

		public void Close()
		{
			foreach (IndexedRecordReader reader in Readers)
			{
				reader.Close();
			}
		}

		public void Terminate()
		{
			foreach (IndexedRecordReader reader in Readers)
			{
				reader.Terminate();
			}
		}

		public RecordObject Read(ObjectKey key)
		{
			// WriterIndex picks the file and RecordOffset the byte where its record starts;
			// WriterIndex 2 with offset 4096 reads the third file from byte 4096.
			IndexedRecordReader reader = Readers[key.WriterIndex];
			return reader.ReadIndexedRecord(key.RecordOffset);
		}
	}
}
