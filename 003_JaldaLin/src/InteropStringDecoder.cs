using System;
using System.Text;

namespace JaldaLin
{
    /// <summary>
    /// Reads the fixed-size, zero-padded character arrays of the bridge's packed structs.
    /// </summary>
    public static class InteropStringDecoder
    {
        /// <summary>
        /// Decodes the bytes up to the first zero byte (or all of them when there is none) with the
        /// given encoding; a null array gives an empty string.
        /// </summary>
        public static string DecodeString(Encoding encoding, byte[] bytes)
        {
            if (bytes == null)
            {
                return string.Empty;
            }

            var length = Array.IndexOf(bytes, (byte)0);
            if (length < 0)
            {
                length = bytes.Length;
            }

            return encoding.GetString(bytes, 0, length);
        }
    }
}
