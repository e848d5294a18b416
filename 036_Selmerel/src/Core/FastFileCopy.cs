/*
 * Copies every byte from a source to a destination, each given as a file path or an open stream.
 * The path overloads open FileStreams with FileShare.None and a 2^19 = 524288 byte (512 KiB)
 * buffer, then all of them funnel into the stream-to-stream loop.
 */
using System;
using System.IO;

namespace Selmerel.Core
{
    public static class FastFileCopy
    {
        static readonly int ArrayLength = (int)Math.Pow(2, 19);

        public static void Copy(string source, string destination)
        {
            using (var readStream = new FileStream(source, FileMode.Open, FileAccess.Read, FileShare.None, ArrayLength))
            {
                using (var writeStream = new FileStream(destination, FileMode.Create, FileAccess.Write, FileShare.None, ArrayLength))
                {
                    Copy(readStream, writeStream);
                }
            }
        }

        public static void Copy(string source, Stream writeStream)
        {
            using var readStream = new FileStream(source, FileMode.Open, FileAccess.Read, FileShare.None, ArrayLength);
            Copy(readStream, writeStream);
        }

        public static void Copy(Stream readStream, string destination)
        {
            using var writeStream = new FileStream(destination, FileMode.Create, FileAccess.Write, FileShare.None, ArrayLength);
            Copy(readStream, writeStream);
        }

        public static void Copy(Stream readStream, Stream writeStream)
        {
            var buffer = new byte[ArrayLength];
            using var br = new BinaryReader(readStream);
            // Disposing the BinaryReader and BinaryWriter also disposes the streams they wrap, so
            // streams passed in by callers are closed after the copy.
            using var bw = new BinaryWriter(writeStream);

            while (true)    //Read & Write Loop
            {
                var bytesRead = br.Read(buffer, 0, ArrayLength);
                // A zero-byte read marks the end of the stream; shorter reads are written with
                // their exact length, so partial chunks are not padded.
                if (bytesRead == 0)
                    return; //Loop exit
                bw.Write(buffer, 0, bytesRead);
            }
        }
    }
}
