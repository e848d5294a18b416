/*
 * Reads stored blob bytes back from the keeper's file through a private read-only stream. The
 * stream is opened with FileShare.ReadWrite so the keeper's writer can keep appending. Seek and
 * Read share that stream's position, so one instance serves one caller at a time, which the
 * keeper's pool arranges.
 */
using System;
using System.IO;

namespace Selmerel.Core
{
    internal class BlobReader : Processor
    {
        private readonly string _FilePath;
        private byte[] _ReadBuffer;
        private Stream _Stream;

        public BlobReader(string filePath)
        {
            _FilePath = filePath;
        }

        protected override void OnInitialize()
        {
            try
            {
                _Stream = CPFileStream.Create(_FilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            }
            catch (Exception ex)
            {
                RaiseUnhandledException(ex);
            }
        }

        public void Retrieve(BlobKey key, byte[] buffer, int startOffset, long length)
        {
            try
            {
                // startOffset is relative to the blob, and the bytes land at buffer index 0.
                // Example: StartOffset 1000, startOffset 50 and length 20 read file bytes 1050 to
                // 1069 into buffer[0..19].
                _Stream.Seek(key.StartOffset + startOffset, SeekOrigin.Begin);
                _Stream.Read(buffer, 0, Convert.ToInt32(length));
            }
            catch (IOException io)
            {
                RaiseUnhandledException(io);
            }
        }

        public void Retrieve(BlobKey key, Stream writer)
        {
            try
            {
                if (_ReadBuffer == null)
                    _ReadBuffer = new byte[65536];

                _Stream.Seek(key.StartOffset, SeekOrigin.Begin);

                int bytesread = 0;
                while (bytesread < key.Length)
                {
                    // Copies at most 64 KiB per pass and never past key.Length, so a 150000-byte
                    // blob goes out as 65536, 65536 and 18928. A zero read at end of file ends the
                    // copy early.
                    int received = _Stream.Read(_ReadBuffer, 0, Convert.ToInt32(Math.Min(_ReadBuffer.Length, key.Length - bytesread)));
                    if (received == 0)
                        break;

                    writer.Write(_ReadBuffer, 0, received);
                    bytesread += received;
                }
            }
            catch (IOException io)
            {
                RaiseUnhandledException(io);
            }
        }

        protected override void OnClose()
        {
            _Stream?.Close();
        }

        protected override void OnTerminate()
        {
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Close();
            }

            base.Dispose(disposing);
        }
    }
}
