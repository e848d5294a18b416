/*
 * Splits a file into 1 MiB chunks for chunked multipart upload. Callers loop: each Read() call
 * fills the shared buffer and returns false at end of stream; after a true result, GetContent()
 * wraps the bytes just read together with the file name, a zero-based chunk_index and
 * total_chunks. Dispose closes the underlying stream.
 */
using Selmerel.Core;

using System;
using System.Net.Http;

namespace Selmerel.DataTransfer.Server.Components.Python
{
    internal class FileToMultipartConverter : IDisposable
    {
        private readonly string _fileName;
        private readonly System.IO.Stream _stream;
        private readonly int _maxChunks;
        
        private readonly byte[] _buffer;
        /// <summary>
        /// 1024 * 1024 = 1,048,576 bytes per chunk.
        /// </summary>
        private const int _bufferSize = 1024 * 1024;
        
        private int _bytesRead;
        /// <summary>
        /// The index starts at 0 and goes up once per GetContent call, so calling GetContent twice
        /// without an intervening Read sends the same bytes under two indices.
        /// </summary>
        private int _chunkIndex;
        
        public FileToMultipartConverter(string filePath)
        {
            _fileName = System.IO.Path.GetFileName(filePath);
            _stream = CPFileStream.Create(CPStreamOptions.CreateReadOptions(filePath));
            // Example: a 2.5 MiB file gives 3 chunks; an exact 2 MiB file gives 2,
            // matching the number read.
            _maxChunks = (int)((_stream.Length + _bufferSize - 1) / _bufferSize);
            // A single buffer is reused for every Read, so each chunk's bytes must be copied out
            // before the next Read overwrites them.
            _buffer = new byte[_bufferSize];
        }

        public bool Read()
        {
            // Stream.Read may return fewer bytes than requested; _bytesRead records the real count
            // so GetContent sends only those bytes.
            return (_bytesRead = _stream.Read(_buffer, 0, _bufferSize)) > 0;
        }
        
        public MultipartContent GetContent()
        {
            // Slice the buffer to reflect the actual data read
            var actualData = new byte[_bytesRead];
            Array.Copy(_buffer, actualData, _bytesRead);

            var content = new MultipartFormDataContent();
            
            var byteArrayContent = new ByteArrayContent(actualData);
            // The form field names "file", "chunk_index" and "total_chunks" are what the receiving
            // endpoint sees for each part.
            content.Add(byteArrayContent, "file", _fileName);
            content.Add(new StringContent(_chunkIndex.ToString()), "chunk_index");    
            content.Add(new StringContent(_maxChunks.ToString()), "total_chunks");
            _chunkIndex++;
            return content;
        }

        public void Dispose()
        {
            _stream.Dispose();
        }
    }
}
