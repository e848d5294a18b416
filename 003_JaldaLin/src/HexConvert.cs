/*
 * Converts between hex text and bytes, two characters per byte with the high nibble first.
 */
using System.Diagnostics;

namespace JaldaLin
{
    public static class HexConvert
    {
        /// <summary>
        /// hexLength and length count bytes, and zero means derive the count from the string. Bytes
        /// past hexLength, up to length, are zero. A length below hexLength stops an attached
        /// debugger, and the result then holds only the first length bytes.
        /// </summary>
        public static byte[] GetBytes(string hexString, int hexLength = 0, int length = 0)
        {
            if (hexLength == 0)
            {
                hexLength = hexString.Length / 2;
            }

            if (length == 0)
            {
                length = hexLength;
            }
            else
            {
                if (length < hexLength)
                {
                    Debugger.Break();
                }
            }

            var bytes = new byte[length];

            for (int i = 0; i < length; i++)
            {
                // Maps each character by arithmetic: c-65 is negative for digits, and adding 10,
                // plus 7 when negative, turns '0' (-17) into 0 and 'A' into 10. Lower case also
                // works, because extra bits fall off in the byte cast and the & 15. Example: "3F"
                // gives 0x3F.
                if (i < hexLength)
                {
                    int num = hexString[i * 2] - 65;

                    num = (num + 10 + ((num >> 31) & 7));

                    int num2 = hexString[(i * 2) + 1] - 65;

                    num2 = ((num2 + 10 + ((num2 >> 31) & 7)) & 15);

                    bytes[i] = (byte)(num2 | (num << 4));
                }
                else
                {
                    bytes[i] = 0;
                }
            }

            return bytes;
        }

        public static string GetString(byte[] bytes, int length)
        {
            var c = new char[length * 2];

            byte b;

            for (var i = 0; i < length; i++)
            {
                b = (byte)(bytes[i] >> 4);
                // 0x37 + 10 is 'A' and 0x30 is '0', so the output is upper case; 0xA5 gives "A5".
                c[i * 2] = (char)(b > 9 ? b + 0x37 : b + 0x30);
                b = (byte)(bytes[i] & 0xF);
                c[i * 2 + 1] = (char)(b > 9 ? b + 0x37 : b + 0x30);
            }

            return new string(c);
        }
    }
}
