/*
 * Decodes the hex text of a 614 reply into a FileTransferChunk. ParseChunk turns the first 28 hex
 * characters into a 14-byte header, reads its fields with BitConverter and decodes the rest as
 * payload bytes; GetBytes and CheckBit are its helpers.
 */
using System.Diagnostics;

namespace JaldaLin
{
    public static class FileTransferUtils
    {
        /// <summary>
        /// Reads count bytes from pairs of hex characters starting at start; for example "0A1B"
        /// with count 2 gives {0x0A, 0x1B}. A short string or non-hex text throws.
        /// </summary>
        public static byte[] GetBytes(string s, int start, int count)
        {
            byte[] bytes = new byte[count];

            for (int i = 0; i < count; i++)
            {
                string temp = s.Substring(start + i * 2, 2);
                byte value = Convert.ToByte("0x" + temp, 16);
                bytes[i] = value;
            }

            return bytes;
        }


        /// <summary>
        /// Example: bit 0 of flags 0x0003 is set, so this returns true.
        /// </summary>
        public static bool CheckBit(int bit, ushort flags)
        {
            return (flags & (1 << bit)) > 0;
        }


        /// <summary>
        /// Any exception becomes null, which the download loop treats as a failed request and
        /// retries.
        /// </summary>
        public static FileTransferChunk? ParseChunk(string value)
        {
            try
            {
                // 28 hex characters are the 14 header bytes: transfer number, chunk size, flags,
                // chunk or error number and available count (two bytes each), then a four-byte
                // file size.
                int min_header_size = 28;
                if (value.Length < min_header_size)
                {
                    throw new Exception("wrong payload size");
                }

                FileTransferChunk chunk = new FileTransferChunk();

                byte[] bytes = GetBytes(value, 0, 14);

                chunk.transfer_num = BitConverter.ToUInt16(bytes, 0);
                chunk.chunk_size = BitConverter.ToUInt16(bytes, 2);
                ushort ctrl_flags = BitConverter.ToUInt16(bytes, 4);
                chunk.reply_type = CheckBit(0, ctrl_flags);
                chunk.socket_initialized = CheckBit(1, ctrl_flags);
                chunk.chunk_num_or_error_num = BitConverter.ToUInt16(bytes, 6);
                chunk.available_chunk_count = BitConverter.ToUInt16(bytes, 8);
                chunk.file_size = BitConverter.ToUInt32(bytes, 10);

                // A reply of exactly 28 characters leaves bytes null, so the download loop retries
                // that chunk.
                if (value.Length > min_header_size)
                {
                    string temp = value.Substring(min_header_size);
                    if (temp.Length % 2 != 0) Debugger.Break();
                    int count = temp.Length / 2;
                    chunk.bytes = GetBytes(temp, 0, count);
                }

                return chunk;
            }
            catch (Exception)
            {
                Debugger.Break();
                return null;
            }
        }
    }
}
