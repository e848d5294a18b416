/*
 * Decodes hex text to numbers through BitConverter, so on a little-endian machine the first byte
 * is the least significant; ToUInt16("3412") gives 0x1234 there. Bytes beyond the type's size are
 * ignored.
 */
using System;

namespace JaldaLin
{
    public static class HexTypeConvert
    {
        public static byte ToByte(string hex)
        {
            return HexConvert.GetBytes(hex)[0];
        }

        public static ushort ToUInt16(string hex)
        {
            return BitConverter.ToUInt16(HexConvert.GetBytes(hex), 0);
        }

        public static int ToInt32(string hex)
        {
            return BitConverter.ToInt32(HexConvert.GetBytes(hex), 0);
        }

        public static uint ToUInt32(string hex)
        {
            return BitConverter.ToUInt32(HexConvert.GetBytes(hex), 0);
        }

    }
}
