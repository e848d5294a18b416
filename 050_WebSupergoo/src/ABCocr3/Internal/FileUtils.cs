using Microsoft.Win32.SafeHandles;
using System;
using System.IO;
using System.Security;
using System.Security.Permissions;
using System.Text;

namespace WebSupergoo.ABCocr3.Internal
{
    /// <summary>
    /// Provides utility methods for manipulating files
    /// </summary>
    internal static class FileUtils
    {
        /// <summary>
        /// Returns true if the file path is valid.
        /// </summary>
        public static bool FilePathIsValid(string filePath)
        {
            // Null or empty counts as invalid rather than throwing.
            if (String.IsNullOrEmpty(filePath))
                return false;
            for (int i = 0; i < filePath.Length; i++)
            {
                switch (filePath[i])
                {
                    case '\"':
                    case '*':
                    case '<':
                    case '>':
                    case '?':
                    case '|':
                        return false;
                    case ':':
                        // A colon is allowed only when a backslash follows it, as in "C:\x";
                        // "C:x", "a:b" and a trailing colon are rejected.
                        if (i + 1 >= filePath.Length || filePath[i + 1] != '\\')
                            return false;
                        break;
                }
            }
            return true;
        }

        /// <summary>
        /// Determine if a file exists, ignore any exceptions
        /// </summary>
        public static bool FileExists(string filePath)
        {
            try
            {
                // The read permission is asserted for the full path so partially trusted callers
                // can probe existence; any failure, including a bad path, yields false.
                FileIOPermission readPermission = new FileIOPermission(FileIOPermissionAccess.Read, XPath.GetFullPath(filePath));
                readPermission.Assert();
                return System.IO.File.Exists(filePath);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Utilities function to stream all data from one stream to another.
        /// </summary>
        /// <param name="input">source Stream</param>
        /// <param name="output">destination Stream</param>
        public static void StreamToStream(System.IO.Stream input, System.IO.Stream output)
        {
            // -1 marks an unknown length and selects the read-until-end loop.
            long size = -1;
            if (input.CanSeek)
            {
                size = input.Length - input.Position;
                // A seekable stream already at or past its end copies nothing.
                if (size <= 0)
                    return;
            }

            StreamToStream(input, output, size);
        }

        /// <summary>
        /// Utilities function to stream all data from one stream to another.
        /// </summary>
        /// <param name="input">source Stream</param>
        /// <param name="output">destination Stream</param>
        /// <param name="size">size of data to stream</param>
        public static void StreamToStream(System.IO.Stream input, System.IO.Stream output, long size)
        {
            // With size -1, copying stops at the first zero-byte read, so the whole rest of the
            // stream is copied.
            if (size == -1)
            {
                byte[] buffer = new byte[32768];
                int read;
                while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                {
                    output.Write(buffer, 0, read);
                }
                return;
            }
            // Read data and write it
            byte[] data = null;
            // With a known size, data moves in 32768-byte blocks and then a remainder; 70000 bytes
            // gives two full blocks and a 4464-byte tail. Each block is read repeatedly until it is
            // filled or the stream ends.
            if (size >= 32768)
            {
                data = new byte[32768];
                do
                {
                    output.Write(data, 0, ReadBlock(input, data, 32768));
                    size -= 32768;
                } while (size >= 32768);
            }
            if (size > 0)
            {
                // The remainder is below 32768 here, so the cast to int cannot overflow.
                int i = (int)size;
                if (data == null)
                    data = new byte[i];
                output.Write(data, 0, ReadBlock(input, data, i));
            }
        }

        private static int ReadBlock(System.IO.Stream input, byte[] data, int count)
        {
            int got = 0;
            int n;
            while (got < count && (n = input.Read(data, got, count - got)) > 0)
                got += n;
            return got;
        }

        /// <summary>
        /// Reads all of the available data from the stream, returning it in a byte array
        /// </summary>
        public static byte[] ReadDataFromStream(System.IO.Stream input)
        {
            // Needs a seekable stream with a Length. The whole length is read in one call from the
            // current position, and a short read throws.
            byte[] data = new byte[input.Length];
            int received = input.Read(data, 0, data.Length);
            if (received != data.Length)
            {
                throw new System.IO.IOException(h.bz(146977097));
            }
            return data;
        }

        /// <summary>
        /// Gets the underlying native handle of this object without providing
        /// unmanaged code permission. If the reference returned is to be used
        /// when calling methods that require certain security permissions, the
        /// assembly must be granted those permissions or an exception will be
        /// thrown.
        /// </summary>
        [SecurityPermission(SecurityAction.Assert, Flags = SecurityPermissionFlag.UnmanagedCode)]
        public static SafeFileHandle GetSafeFileHandle(System.IO.FileStream fileStream)
        {
            try
            {
                // Any failure reading the handle yields null instead of an exception.
                return fileStream.SafeFileHandle;
            }
            catch
            {
            }
            return null; // shouldn't happen
        }


        /// <summary>
        /// Reads all text currently available in a file.
        /// </summary>
        /// <remarks>
        /// This function does not throw an error if the file path
        /// is null or does not exist. It returns
        /// an empty string in such situations.
        /// </remarks>
        /// <param name="path">path to file</param>
        /// <returns>text from file</returns>
        public static string ReadAllText(string path)
        {
            // A missing file yields an empty string. The file is opened with FileShare.ReadWrite
            // so a file another process is still writing can be read.
            string text = String.Empty;
            if (File.Exists(path))
            {
                byte[] data = null;
                using (FileStream fileStream = File.Open(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    data = new byte[fileStream.Length];
                    fileStream.Read(data, 0, data.Length);
                    // Bytes are decoded as ASCII, so bytes above 127 do not round-trip.
                    text = Encoding.ASCII.GetString(data);
                }
            }
            return text;
        }


    }
}
