/*
 * Holds a 1500-byte receive buffer with a DataLength, and reads the opcode from bytes 8 and 9,
 * with byte 8 as the high byte.
 */
namespace JaldaLin.ArtNet.IO
{
    public class ArtNetReceiveData
    {
        public byte[] buffer = new byte[1500];
        public int bufferSize = 1500;
        public int DataLength;

        public bool Valid
        {
            get { return DataLength > 12; }
        }

        public ushort OpCode
        {
            get { return (ushort)(buffer[9] + (buffer[8] << 8)); }
        }
    }
}
