/*
 * Holds one slice of a byte stream: a buffer of fixed capacity, the bytes used, their offset in
 * the stream and a checksum.
 */
using Force.Crc32;

namespace JaldaLin {
    public class DataChunk {
        public readonly byte[] Buffer;
        public int Size;
        public int Offset;
        public int Crc;

        public DataChunk(int maxSize) {
            Buffer = new byte[maxSize];
        }
    }
}
