/*
 * Describe paged file transfer: a request names a file with StartIndex and MaxCount, and
 * FileGetPostArgs carries a byte chunk and a MoreData flag.
 */
using System;

namespace Selmerel.Core
{
    [Serializable]
    public class FileDataRequest
    {
        public int StartIndex { get; set; }
        public int MaxCount { get; set; }
        public string FileToFetch { get; set; }
    }

    [Serializable]
    public class FileGetPostArgs
    {
        public int DataWithErrors { get; set; }
        public bool MoreData { get; set; }
        public int StartIndex { get; set; }
        public byte[] Data { get; set; } = Array.Empty<byte>();

        public string FileToPost { get; set; }
    }
}
