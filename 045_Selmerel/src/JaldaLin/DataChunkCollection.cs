/*
 * Reads a whole stream into chunks of at most chunkMaxSize bytes and then walks a cursor over
 * them. Load records each chunk's stream offset and its SelmerelUtils.Crc16 value while building
 * one running CRC-32 over all bytes. Start, MoveToNextChunk and MoveToChunk move the cursor, and
 * GetCurrentChunk returns null once the cursor leaves the loaded range.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Force.Crc32;

namespace JaldaLin {
    public class DataChunkCollection {
        readonly List<DataChunk> _chunks;

        public int ChunkCount => _chunks.Count;
        public int ChunksSize;
        public uint ChunksCrc32;

        public int CurrentChunkIndex => _currentChunkIndex;

        /// <summary>
        /// Whole percent of chunks already passed: index 3 of 8 gives 300 / 8 = 37.5, which
        /// truncates to 37.
        /// </summary>
        public int Progress => (int)(100.0f * CurrentChunkIndex / ChunkCount);

        int _currentChunkIndex;

        public DataChunkCollection() {
            _chunks = new List<DataChunk>();
        }

        void Reset() {
            _chunks.Clear();
            ChunksSize = 0;
            ChunksCrc32 = 0;
            _currentChunkIndex = 0;
        }

        public void Load(Stream stream, int chunkMaxSize) {
            Reset();
            var size = 0;
            var crc32 = (uint)0;
            while (true) {
                var c = new DataChunk(chunkMaxSize);

                // Read may return fewer bytes than asked even before the end, so a chunk can be
                // short and Size holds the count actually read.
                var sizeRead = stream.Read(c.Buffer, 0, chunkMaxSize);
                // Zero bytes marks the end of the stream, and the chunk just allocated is dropped.
                if (sizeRead <= 0) break;
                c.Size = sizeRead;
                c.Offset = size;
                c.Crc = SelmerelUtils.Crc16(c.Buffer, c.Size);
                size += sizeRead;
                // Append carries the CRC-32 across chunks, so ChunksCrc32 equals the CRC-32 of the
                // whole stream.
                crc32 = Crc32Algorithm.Append(crc32, c.Buffer, 0, c.Size);
                _chunks.Add(c);
            }
            ChunksSize = size;
            ChunksCrc32 = crc32;
        }

        public void Start(int resoredChunkIndex = 0) {
            _currentChunkIndex = resoredChunkIndex;
        }

        public void MoveToNextChunk() {
            // No bounds check here; stepping past the last chunk makes GetCurrentChunk return
            // null.
            _currentChunkIndex++;
        }

        public void MoveToChunk(int index) {
            if (index < 0 || index >= _chunks.Count) {
                Debugger.Break();
                return;
            }
            _currentChunkIndex = index;
        }

        public DataChunk GetCurrentChunk() {
            if (_currentChunkIndex < 0 || _currentChunkIndex >= _chunks.Count) {
                return null;
            }
            return _chunks[_currentChunkIndex];
        }
    }
}
