/*
 * Lays several integer and floating-point views over the same eight bytes, so a value written
 * through one field can be read back through another as raw bytes or as a reinterpreted type.
 */
using System.Runtime.InteropServices;

namespace JaldaLin
{
    /// <summary>
    /// Every wide field starts at offset 0, so which uint8_n holds which part follows machine byte
    /// order. On a little-endian machine, setting int32 to 0x01020304 gives uint8_0 = 0x04 and
    /// uint8_3 = 0x01.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    public struct Union
    {
        [FieldOffset(0)]
        public sbyte int8_0;
        [FieldOffset(1)]
        public sbyte int8_1;
        [FieldOffset(2)]
        public sbyte int8_2;
        [FieldOffset(3)]
        public sbyte int8_3;
        [FieldOffset(4)]
        public sbyte int8_4;
        [FieldOffset(5)]
        public sbyte int8_5;
        [FieldOffset(6)]
        public sbyte int8_6;
        [FieldOffset(7)]
        public sbyte int8_7;

        [FieldOffset(0)]
        public byte uint8_0;
        [FieldOffset(1)]
        public byte uint8_1;
        [FieldOffset(2)]
        public byte uint8_2;
        [FieldOffset(3)]
        public byte uint8_3;
        [FieldOffset(4)]
        public byte uint8_4;
        [FieldOffset(5)]
        public byte uint8_5;
        [FieldOffset(6)]
        public byte uint8_6;
        [FieldOffset(7)]
        public byte uint8_7;

        [FieldOffset(0)]
        public short         int16;
        [FieldOffset(0)]
        public ushort        uint16;

        [FieldOffset(0)]
        public float         f;
        [FieldOffset(0)]
        public double        d;

        [FieldOffset(0)]
        public int          int32;
        [FieldOffset(0)]
        public int         uint32;
        [FieldOffset(0)]
        public long          int64;
        [FieldOffset(0)]
        public ulong        uint64;
    }
}
