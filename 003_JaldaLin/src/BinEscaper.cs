/*
 * Doubles every 0x0a, so that a single 0x0a can serve as the frame start marker.
 */
namespace JaldaLin
{
    public static class BinEscaper
    {
        /// <summary>
        /// replaces a 0x0a with 0x0a 0x0a
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        public static byte[] EscapeBytes(byte[] bytes)
        {
            var count = 0;
            foreach (var x in bytes)
            {
                if (x == 10)
                    count++;
            }

            var result = new byte[bytes.Length + count];

            // Fills the result from the end; count is how many doubled bytes remain to the left,
            // so {1, 10, 2} becomes {1, 10, 10, 2}.
            for (var i = bytes.Length - 1; i >= 0; i--)
            {
                result[i + count] = bytes[i];
                if (bytes[i] == ESCAPE_CHAR) result[i + --count] = ESCAPE_CHAR;
            }

            return result;
        }
    public const byte ESCAPE_CHAR = 0x0a;
}
}
