/*
 * Single-bit helpers on a byte, each returning a new byte. Index 0 is the lowest bit, so
 * SetBit(0x00, 3) gives 0x08 and GetBit(0x08, 3) gives 1.
 */
namespace JaldaLin
{
    public static class BitUtils
    {
        public static byte GetBit(byte value, int index)
        {
            return (byte)((value & (1 << index)) != 0 ? 1 : 0);
        }

        public static byte ToggleBit(byte value, int index)
        {
            return (byte)(value ^ (1 << index));
        }

        public static byte ResetBit(byte value, int index)
        {
            return (byte)(value & ~(1 << index));
        }

        public static byte SetBit(byte value, int index)
        {
            return (byte)(value | (1 << index));
        }
    }
}
