/*
 * Adds network-order writes to BinaryWriter: each WriteNetwork overload passes its value through
 * HostToNetworkOrder, and strings are NUL-padded to a field length.
 */
using System.IO;
using System.Net;
using System.Text;

namespace JaldaLin.ArtNet.IO
{
    public class ArtNetBinaryWriter : BinaryWriter
    {
        public ArtNetBinaryWriter(Stream output)
            : base(output)
        {
        }

        /// <summary>
        /// The byte widens to short for HostToNetworkOrder, so this writes two bytes.
        /// </summary>
        public void WriteNetwork(byte value)
        {
            Write(IPAddress.HostToNetworkOrder(value));
        }


        public void WriteNetwork(short value)
        {
            Write(IPAddress.HostToNetworkOrder(value));
        }

        public void WriteNetwork(int value)
        {
            Write(IPAddress.HostToNetworkOrder(value));
        }

        public void WriteNetwork(string value, int length)
        {
            Write(Encoding.UTF8.GetBytes(value.PadRight(length, '\0')));
        }
    }
}
