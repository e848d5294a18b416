/*
 * Packs a 16-bit number into one byte when it is at most 127, and otherwise into two: the first
 * holds the low 7 bits plus a 0x80 flag, the second holds the bits above. For example, 300 becomes
 * 0xAC 0x02, and Decompress2 gives 0x2C | (2 << 7) = 300.
 */
using System;
using System.Diagnostics;

namespace JaldaLin
{
public static class CompressedNumberFormat
{
    public static byte[] Compress(UInt16 v)
    {
        byte first, second;

        Compress2(v, out first, out second);

        if (v <= 127)
            return new[] { first };
        return new[] { first, second };
    }

    private static void Compress2(UInt16 v, out byte first, out byte second)
    {
        if (v > 32767)
            Debugger.Break();

        first = (byte)(v & 0x7F);

        second = 0;

        if (v <= 127)
        {
            second = 0;
            return;
        }


        first |= 0x80;


        if ((v & 0x8000) != 0)
        {
            second = 0xff;
            return;
        }


        second = (byte)(((v & 0x7F00) >> 7) | ((v & 0x80) != 0 ? 0x01 : 0));
    }

    public static UInt16 Decompress2(byte first, byte second)
    {
        if (first > 127)
            return (UInt16)((first & 0x7F) | (second << 7));

        return first;
    }
}
}
