/*
 * Stores byte blobs by appending them to one temporary file and reads them back by offset. A
 * single write stream, guarded by _Locker, appends the data, and each Store records the write
 * position before and after into a BlobKey. Reads go through a fixed pool of BlobReader objects,
 * each with its own read stream on the same file; a reader is taken and returned on every call, so
 * concurrent reads are limited to the pool size. OnInitialize must run before Store or Retrieve
 * because it opens the writer and fills the pool, and OnClose shuts both down and deletes the
 * file.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Data;
using Selmerel.Core.Files;

namespace Selmerel.Core
{
    public class BlobKeeper : Processor, IBlobKeeper
    {
        /// <summary>
        /// Serializes every write together with the offsets taken around it. Monitor locks are
        /// reentrant, so the WriteData overloads can take it again inside Store.
        /// </summary>
        private readonly object _Locker = new object();
        /// <summary>
        /// Take blocks while every reader is in use, so a Retrieve waits for another to finish
        /// rather than opening a new stream.
        /// </summary>
        private readonly BlockingCollection<BlobReader> _ReaderPool = new BlockingCollection<BlobReader>();

        /// <summary>
        /// Set by OnClose; after that, the stream overload of Retrieve returns without writing.
        /// </summary>
        private bool _Closing;
        private Stream _Stream;

        public BlobKeeper()
        {
            Init(5);
        }

        public BlobKeeper(int readerPoolSize)
        {
            Init(readerPoolSize);
        }

        private void Init(int readerPoolSize)
        {
            // 2^18 is 262144 bytes per chunk when copying from a stream or a data reader.
            WriterBufferSize = Convert.ToInt32(Math.Pow(2, 18));
            ReaderPoolSize = readerPoolSize;
        }

        /// <summary>
        /// The writer's current position, which is also the offset where the next Store will start.
        /// </summary>
        public long FileSize => _Stream.Position;

        public string FilePath { get; private set; }

        public int ReaderPoolSize { get; private set; }

        public int WriterBufferSize { get; set; }

        public void Retrieve(BlobKey key, byte[] buffer, int startOffset, long length)
        {
            if (key.Length == 0)
                return;

            BlobReader reader = null;
            try
            {
                // If Take throws, reader stays null and nothing goes back to the pool. Otherwise
                // the finally block returns the reader even when the read fails.
                reader = _ReaderPool.Take();
                reader.Retrieve(key,buffer, startOffset, length);
            }
            finally
            {
                if(reader != null)
                    _ReaderPool.Add(reader);
            }
        }

        public void Retrieve(BlobKey key, Stream writer)
        {
            if (_Closing)
                return;

            if (key.Length == 0)
                return;

            BlobReader reader = null;
            try
            {
                reader = _ReaderPool.Take();
                reader.Retrieve(key, writer);
            }
            finally
            {
                if(reader != null)
                    _ReaderPool.Add(reader);
            }
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();

            this.FilePath = TempFileManager.GetTempFileName("BlobKeeper");

            // The writer must be opened before the readers. It uses OpenOrCreate and so creates
            // the file, while each BlobReader opens with FileMode.Open and needs the file to
            // exist.
            InitializeWriter();

            InitializeReaderPool();
        }

        protected override void OnClose()
        {
            // Taking _Locker waits for any running Store to finish before the writer is closed.
            lock (_Locker)
            {
                try
                {
                    _Closing = true;

                    _Stream?.Close();

                    foreach (var reader in _ReaderPool)
                        reader.Close();

                    if (!String.IsNullOrWhiteSpace(FilePath))
                        if (Selmerel.Core.FilePath.FileExists(FilePath))
                        {
                            Selmerel.Core.FilePath.DeleteFile(FilePath);
                        }

                    base.OnClose();
                }
                catch (Exception ex)
                {
                    // Failures while closing or deleting are reported through the event rather
                    // than thrown. If anything before base.OnClose throws, base.OnClose does not
                    // run.
                    RaiseUnhandledException(ex);
                }
            }
        }

        protected override void OnTerminate()
        {
            Close();
        }
        
        public BlobKey Store(byte[] data, int byteCount)
        {
            try
            {
                lock (_Locker)
                {
                    // Example: with the writer at 1000, writing 300 bytes gives StartOffset 1000
                    // and EndOffset 1300.
                    var key = CreateKey();
                    
                    WriteData(data, byteCount);

                    key.EndOffset = _Stream.Position;

                    return key;
                }
            }
            finally
            {
                // Flushing pushes buffered bytes to the file so the separate reader streams can
                // see them. It runs after the lock has been released.
                _Stream.Flush();
            }
            
        }

        public BlobKey Store(Stream input)
        {
            try
            {
                lock (_Locker)
                {
                    var key = CreateKey();

                    WriteData(input);

                    key.EndOffset = _Stream.Position;

                    return key;
                }
            }
            finally
            {
                _Stream.Flush();
            }
        }

        public BlobKey Store(IDataReader reader, int ordinal)
        {
            BlobKey key;

            int received = 0;
            int readPosition = 0;
            try
            {
                var buffer = new byte[WriterBufferSize];

                lock (_Locker)
                {
                    key = CreateKey();

                    // Each GetBytes call continues at readPosition, and the loop goes on only
                    // while a whole buffer was filled. Example: a 600000-byte field reads 262144,
                    // then 262144, then 75712, and stops. A field of exactly 262144 bytes gets a
                    // second call that returns 0 and breaks.
                    do
                    {
                        received = (int)reader.GetBytes(ordinal, readPosition, buffer, 0, buffer.Length);

                        // we should also check if we have received 0 bytes, then stop the retrieval
                        if (received == 0)
                            break;

                        readPosition += received;

                        WriteData(buffer, received);

                    }
                    while (received >= buffer.Length && received == buffer.Length);


                    key.EndOffset = _Stream.Position;
                }
            }
            finally
            {
                _Stream.Flush();
            }

            return key;
        }

        private void WriteData(byte[] data, int byteCount)
        {
            lock (_Locker)
            {
                // An IOException goes to RaiseUnhandledException and is not rethrown, so Store
                // still returns a key ending at whatever position was reached.
                try
                {
                    _Stream.Write(data, 0, byteCount);
                }
                catch (IOException io)
                {
                    RaiseUnhandledException(io);
                }
            }
        }

        private void WriteData(Stream input)
        {
            lock (_Locker)
            {
                try
                {
                    var buffer = new byte[WriterBufferSize];

                    int received = 0;

                    do
                    {
                        // Reads input from its current position until Read returns 0.
                        received = input.Read(buffer, 0, WriterBufferSize);

                        if (received != 0)
                        {
                            _Stream.Write(buffer, 0, received);
                        }
                    }
                    while (received != 0);
                }
                catch (IOException io)
                {
                    RaiseUnhandledException(io);
                }
            }
        }

        private void InitializeWriter()
        {
            try
            {
                // FileShare.Read lets the reader streams open the same file while this write
                // handle stays open.
                _Stream = CPFileStream.Create(FilePath, FileMode.OpenOrCreate, FileAccess.Write, FileShare.Read);
            }
            catch (Exception ex)
            {
                RaiseUnhandledException(ex);
            }
        }

        private void InitializeReaderPool()
        {
            for (int i = 0; i < ReaderPoolSize; i++)
            {
                _ReaderPool.Add(CreateBlobReader());
            }
        }

        private BlobReader CreateBlobReader()
        {
            var reader = new BlobReader(FilePath);
            // Reader failures surface through the keeper's own UnhandledException event.
            reader.UnhandledException += (_, info) => RaiseUnhandledException(info);

            reader.Initialize();

            return reader;
        }

        private BlobKey CreateKey()
        {
            // Correct only when called under _Locker directly before the write it describes, as
            // every Store does.
            var key = new BlobKey(this) {StartOffset = _Stream.Position};

            return key;
        }
    }
}
