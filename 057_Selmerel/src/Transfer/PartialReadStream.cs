/*
 * Wraps a seekable stream so that reads see only a byte window beginning at a start offset and
 * spanning a given size. PartialStreamReader pairs that window with a FileReader whose record
 * members are unsupported, leaving only raw byte reads through Read. Seeking, writing and resizing
 * throw, and closing or disposing the window also closes or disposes the stream underneath.
 */
using System;
using Selmerel.Core;
using Selmerel.Localization;
using System.IO;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Uses the path-and-options base constructor. The layout, header and record operations all
    /// throw NotSupportedException.
    /// </summary>
    internal class PartialStreamReader : FileReader
    {
        private readonly PartialReadStream partialReadStream;

        public PartialStreamReader(Stream stream, long start, long size, string filePath,
                                   FileReaderOptions readerOptions) : base(filePath, readerOptions)
        {
            partialReadStream = new PartialReadStream(stream, start, size);
        }

        /// <summary>
        /// Forwards straight to the window, so reads stop at the window's end.
        /// </summary>
        public int Read(byte[] buffer, int offset, int count)
        {
            return partialReadStream.Read(buffer, offset, count);
        }

        protected override ILayout BuildLayoutFromFile()
        {
            throw new NotSupportedException();
        }

        protected override void ReadHeaderRecord()
        {
            throw new NotSupportedException();
        }

        protected override Record ReadRecord()
        {
            throw new NotSupportedException();
        }
    }

    internal class PartialReadStream : Stream
    {
        private readonly long _Length;
        private readonly long _Start;
        private readonly Stream BaseStream;
        private long _Position;

        /// <summary>
        /// Seeks the underlying stream to start at once, so that stream must be seekable, and
        /// reading begins at the window's first byte.
        /// </summary>
        public PartialReadStream(Stream stream, long start, long size)
        {
            BaseStream = stream;
            BaseStream.Seek(start, SeekOrigin.Begin);
            _Length = size;
            _Start = start;
        }

        public override bool CanRead => true;

        public override bool CanSeek => false;

        public override bool CanWrite => false;

        public override long Length => _Length;

        public override long Position
        {
            // Relative to the window: with start 100 and the underlying stream at 130, this gives
            // 30.
            get { return BaseStream.Position - _Start; }
            set { BaseStream.Position = _Start + value; }
        }

        public override void Flush()
        {
            BaseStream?.Flush();
        }

        /// <summary>
        /// Caps the request at the bytes left in the window: with length 50, 40 bytes already read
        /// and count 20, it asks for 10, and once all 50 are read it returns 0. _Position advances
        /// by the bytes actually returned.
        /// </summary>
        public override int Read(byte[] buffer, int offset, int count)
        {
            var numberRead = _Position + count >= _Length ? _Length - _Position : count;

            if (numberRead <= 0)
                return 0;

            var readCount = BaseStream.Read(buffer, offset, (int) numberRead);

            _Position += readCount;
            return readCount;
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            throw new NotSupportedException();
        }

        public override void SetLength(long value)
        {
            throw new NotSupportedException();
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Also closes the underlying stream.
        /// </summary>
        public override void Close()
        {
            BaseStream?.Close();
            base.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                BaseStream?.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
