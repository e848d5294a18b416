/*
 * Byte and array helpers: a CRC-16 checksum, fixed-size chunking and null-tolerant byte copying.
 */
using System.Collections.Generic;
using System.Linq;

namespace JaldaLin
{
    public static class SelmerelUtils
    {
        /// <summary>
        /// Reflected CRC-16 with polynomial 0xA001, start value 0xFFFF and no final XOR. Passing a
        /// previous result as crc continues the checksum over further data.
        /// </summary>
        public static int Crc16(byte[] bytes, int length, int crc = 0xffff)
        {
            for (int j = 0; j < length; j++)
            {
                byte b = bytes[j];
                crc ^= (b & 0xff);
                for (int i = 0; i < 8; i++)
                {
                    if ((crc & 1) == 1)
                    {
                        crc >>= 1;
                        crc ^= 0xA001;
                    }
                    else
                    {
                        crc >>= 1;
                    }
                }
            }

            return crc;
        }

        public static IEnumerable<IEnumerable<T>> Split<T>(this T[] array, int size)
        {
            // Yields ceil(Length/size) lazy chunks, so 10 items with size 4 give chunks of 4, 4
            // and 2.
            for (var i = 0; i < (float)array.Length / size; i++)
            {
                yield return array.Skip(i * size).Take(size);
            }
        }

        public static byte[] CloneBytes(this byte[] bytes)
        {
            // A null input gives an empty array instead of null.
            return (byte[])bytes?.Clone() ?? new byte[0];
        }
    }
}
