using System;
using System.IO;
using Selmerel.Core;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Checks on file paths held as strings.
    /// </summary>
    internal static class FilePathStringExtensionMethods
    {
        /// <summary>
        /// True for a temporary document of the product: a file in the temp directory of
        /// TempFileManager, or one with its temp extension.
        /// </summary>
        public static bool IsTmpDocument(this string filePath)
        {
            if (string.IsNullOrWhiteSpace(filePath)) return false;

            if (filePath.EndsWith(TempFileManager.STR_TempExtension, StringComparison.OrdinalIgnoreCase)) return true;

            var tempDirectory = TempFileManager.TempDirectory;
            if (string.IsNullOrEmpty(tempDirectory)) return false;

            try
            {
                var directory = Path.GetFullPath(tempDirectory).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar)
                                + Path.DirectorySeparatorChar;
                return Path.GetFullPath(filePath).StartsWith(directory, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception e) when (e is ArgumentException or NotSupportedException or PathTooLongException)
            {
                // A path that cannot be made absolute (a URL, for example) is not a temp document.
                return false;
            }
        }
    }
}
