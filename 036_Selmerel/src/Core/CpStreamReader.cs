/*
 * Builds StreamReader objects either over a caller's stream or over a stream opened by
 * CPFileStream.CreateRead, so connection-prefixed paths go through the same provider resolution as
 * CPFileStream. The path overloads always open for reading only. ReadChars and ReadFirstLine open,
 * read and dispose in one call, and disposing the reader also closes the stream it wraps.
 */
using System.IO;
using System.Text;
using Selmerel.Localization;
using Localizable = Selmerel.Localization.Localizable;

namespace Selmerel.Core
{
    /// <summary>
	/// Supports all files system providers, while default Stream doesn't. This is primary way to read files
	/// </summary>
	public class CPStreamReader
    {
        public static StreamReader Create(string path, IFileContext fileContext = null) => new StreamReader(CPFileStream.CreateRead(path, fileContext));

        public static StreamReader Create(Stream stream) => new StreamReader(stream);

        public static StreamReader Create(Stream stream, Encoding encoding) => new StreamReader(stream, encoding);

        public static StreamReader Create(string path, Encoding encoding, IFileContext context = null) => new StreamReader(CPFileStream.CreateRead(path, context), encoding);

        public static StreamReader Create(string path, bool detectEncodingFromByteOrderMarks, IFileContext context = null) => new StreamReader(CPFileStream.CreateRead(path, context), detectEncodingFromByteOrderMarks);

        public static StreamReader Create(Stream stream, bool detectEncodingFromByteOrderMarks) => new StreamReader(stream, detectEncodingFromByteOrderMarks);

        public static StreamReader Create(Stream stream, Encoding encoding, bool detectEncodingFromByteOrderMarks, int bufferSize) =>
            new StreamReader(stream, encoding, detectEncodingFromByteOrderMarks, bufferSize);

        /// <summary>
        /// A null encoding falls back to Encoding.Default, and no file context is passed.
        /// </summary>
        public static char[] ReadChars(string filePath, int charCount, Encoding encoding = null)
        {
            using StreamReader fileS = Create(filePath, encoding ?? Encoding.Default);

            char[] chars = new char[charCount];
            // ReadBlock keeps reading until charCount chars arrive or the stream ends, so a short
            // count means a shorter file: asking for 10 chars of a 6-char file returns 6 and
            // throws.
            if (fileS.ReadBlock(chars, 0, charCount) != charCount)
                throw new CPException(string.Format(Localizable.Messages.FileP0ContainsLessThanP1Bytes.Text, filePath, charCount));

            return chars;
        }

        public static string ReadFirstLine(string filePath, Encoding encoding = null, IFileContext context = null)
        {
            using StreamReader fileS = Create(filePath, encoding ?? Encoding.Default, context);
            // Returns null when the file is empty.
            return fileS.ReadLine();
        }
    }
}
