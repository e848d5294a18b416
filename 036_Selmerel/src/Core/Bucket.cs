/*
 * A byte buffer sized in kilobytes, with a count and last-bucket flag.
 */
namespace Selmerel.Core
{
    class Bucket
    {
        public byte[] Bytes;
        public long Count;
        public bool IsLastBucket;

        public Bucket(int bufferSizeInKBytes)
        {
            Bytes = new byte[1024 * bufferSizeInKBytes];
        }
    }
}
