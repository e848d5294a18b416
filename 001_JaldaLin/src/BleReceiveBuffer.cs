/*
 * Collects incoming byte chunks and, on every arrival, publishes the concatenation of all chunks
 * since the last Clear, so subscribers get a growing payload rather than only the newest chunk.
 */
using System.Collections.Generic;
using System.Linq;

namespace JaldaLin
{
    public class BleReceiveBuffer
    {
        private const string TAG = "BleReceiveBuffer";

        private readonly List<byte[]> _buffer;

        public event System.Action<byte[]> DataReceivedAction;

        public BleReceiveBuffer()
        {
            _buffer = new List<byte[]>();
        }

        public void Clear()
        {
            _buffer.Clear();
        }

        public void OnDataReceived(byte[] data)
        {
            _buffer.Add(data);
            DataReceivedAction?.Invoke(CombineArrays(_buffer));
        }

        private static byte[] CombineArrays(IEnumerable<byte[]> arrays)
        {
            // Output length is the sum of all chunk lengths; chunks of 3 then 5 bytes give 8
            // bytes, the second copied at offset 3.
            var array = new byte[arrays.Sum(a => a.Length)];
            int offset = 0;
            foreach (var arr in arrays)
            {
                System.Buffer.BlockCopy(arr, 0, array, offset, arr.Length);
                offset += arr.Length;
            }
            return array;
        }
    }
}
