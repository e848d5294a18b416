/*
 * Inflates zlib-compressed data with SharpZipLib's InflaterInputStream. The byte array, file path
 * and stream input overloads all end in Decompress(Stream, Stream), which reads 2000-byte blocks
 * until the stream ends and returns the decompressed length. The byte-array output overloads do a
 * single read into a given buffer.
 */
using ICSharpCode.SharpZipLib.Zip.Compression.Streams;

namespace JaldaLin
{
    /// <summary>
    /// https://stackoverflow.com/a/19786210
    /// </summary>
    public static class ZipTools
    {
        #region MISC

        /// <summary>
        /// Decompress the given compressed byte array.
        /// </summary>
        public static int Decompress(byte[] inputData, string outputPath)
        {
            using (var ms = new MemoryStream(inputData))
            {
                return Decompress(ms, outputPath);
            }
        }

        public static int Decompress(string inputPath, string outputPath)
        {
            var fi = new FileInfo(inputPath);
            using (FileStream fs = fi.OpenRead())
            {
                return Decompress(fs, outputPath);
            }
        }

        public static int Decompress(Stream input, string outputPath)
        {
            // File.Create truncates or creates the output file, and it is closed when
            // decompression ends or throws.
            using (var output = File.Create(outputPath))
            {
                return Decompress(input, output);
            }
        }
        #endregion


        // REF : https://stackoverflow.com/a/687780
        public static int Decompress(Stream input, Stream output)
        {
            byte[] buffer = new byte[2000];
            int count = 0;

            using (var inflate = new InflaterInputStream(input))
            {
                while (true)
                {
                    // Read returns 0 only at the end of the inflated data; the loop sums each
                    // block, for example 2000 + 2000 + 740 = 4740.
                    var len = inflate.Read(buffer, 0, buffer.Length);
                    if (len == 0)
                    {
                        break;
                    }
                    output.Write(buffer, 0, len);
                    count = count + len;
                }
            }
            return count;
        }


        public static int Decompress(byte[] inputData, byte[] outputData)
        {
            using var ms = new MemoryStream(inputData);
            return Decompress(ms, outputData);
        }

        /// <summary>
        /// A single Read is made, so the result is the count that call produced, at most
        /// buffer.Length.
        /// </summary>
        public static int Decompress(Stream input, byte[] buffer)
        {
            using (var inflate = new InflaterInputStream(input))
            {
                return inflate.Read(buffer, 0, buffer.Length);
            }
        }
    }
}
