using System.IO;
using System.Text;

namespace Selmerel.Transfer
{
    /// <summary>
    /// A stream reader that knows the byte position, in its stream, of the next character that
    /// Read will return; the line readers take it as the start offset of each line.
    /// </summary>
    internal class FileStreamReader : StreamReader
    {
        private readonly long _StartPosition;
        private bool _StartChecked;
        private char _PendingHighSurrogate;

        public FileStreamReader(Stream stream, Encoding encoding) : base(stream, encoding, true)
        {
            _StartPosition = stream.CanSeek ? stream.Position : 0;
            Position = _StartPosition;
        }

        /// <summary>
        /// Byte position of the next character, counting the characters returned by Read so far
        /// and the byte order mark at the start of the stream.
        /// </summary>
        public long Position { get; private set; }

        public override int Read()
        {
            CheckStart();
            var c = base.Read();
            if (c >= 0) Count((char)c);
            return c;
        }

        public override int Read(char[] buffer, int index, int count)
        {
            CheckStart();
            var read = base.Read(buffer, index, count);
            for (var i = index; i < index + read; i++) Count(buffer[i]);
            return read;
        }

        /// <summary>
        /// The byte order mark is detected on the first read; its bytes precede the first
        /// character.
        /// </summary>
        private void CheckStart()
        {
            if (_StartChecked) return;
            _StartChecked = true;

            if (base.Peek() < 0 || !BaseStream.CanSeek) return;

            var preamble = CurrentEncoding.GetPreamble();
            if (preamble.Length == 0) return;

            var current = BaseStream.Position;
            try
            {
                BaseStream.Position = _StartPosition;
                var start = new byte[preamble.Length];
                var length = BaseStream.Read(start, 0, start.Length);
                if (length == preamble.Length && start.AsSpan().SequenceEqual(preamble))
                    Position += preamble.Length;
            }
            finally
            {
                BaseStream.Position = current;
            }
        }

        private void Count(char c)
        {
            // A surrogate pair is counted as one character once its second half is read.
            if (char.IsHighSurrogate(c))
            {
                _PendingHighSurrogate = c;
                return;
            }

            if (char.IsLowSurrogate(c) && _PendingHighSurrogate != default)
            {
                Position += CurrentEncoding.GetByteCount(new[] { _PendingHighSurrogate, c });
                _PendingHighSurrogate = default;
                return;
            }

            Position += CurrentEncoding.GetByteCount(new[] { c });
        }
    }
}
