/*
 * Adds network-order reads to BinaryReader: ReadNetwork16 and ReadNetwork32 pass the read value
 * through NetworkToHostOrder, and ReadNetworkString decodes exactly length bytes as UTF-8, keeping
 * any trailing NUL padding that SelmerelArtNetUtils.FixString can strip.
 */
using System.IO;
using System.Net;
using System.Text;

namespace JaldaLin.ArtNet.IO
{
    public class ArtNetBinaryReader : BinaryReader
    {
        public ArtNetBinaryReader(Stream input)
            : base(input)
        {
        }

        public short ReadNetwork16()
        {
            return IPAddress.NetworkToHostOrder(ReadInt16());
        }

        public int ReadNetwork32()
        {
            return IPAddress.NetworkToHostOrder(ReadInt32());
        }

        public string ReadNetworkString(int length)
        {
            return Encoding.UTF8.GetString(ReadBytes(length));
        }
    }
}
