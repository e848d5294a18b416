using System.IO;

namespace Selmerel.Core
{
    public static class StreamExtensionMethods
    {
        /// <summary>
        /// Reads the stream from its current position to the end and returns the bytes read.
        /// </summary>
        public static byte[] ReadAsBytes(this Stream stream)
        {
            using var memoryStream = new MemoryStream();
            stream.CopyTo(memoryStream);
            return memoryStream.ToArray();
        }

        /// <summary>
        /// Reads the stream from its current position to the end as text (UTF-8 unless a byte
        /// order mark says otherwise); the stream is left open.
        /// </summary>
        public static string ConvertToString(this Stream stream)
        {
            using var reader = new StreamReader(stream, leaveOpen: true);
            return reader.ReadToEnd();
        }
    }
}
