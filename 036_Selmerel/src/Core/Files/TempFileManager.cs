/*
 * Manages a "Selmerel" folder under the system temp path. It builds unique temp file names and
 * deletes leftover files there. The directory is created on first use and cached in
 * _tempDirectory, and the setter can redirect it. Initialize and Close both remove top-level files
 * whose path contains .tmp1, .html, .rds or .pdf. Any exception during that cleanup is swallowed.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Selmerel.Core
{
    public static class TempFileManager
    {

        private static readonly ConcurrentDictionary<string, string> Created = new ConcurrentDictionary<string, string>();
        /// <summary>
        /// TempFileFilter uses the same ".tmp1" text, so GetMatchingFiles only finds files created
        /// with this default extension.
        /// </summary>
        public const string STR_TempExtension = ".tmp1";

        private const string _HtmlExtension = ".html";
        private const string _RdsExtension = ".rds";
        private const string _PdfExtension = ".pdf";

        /// <summary>
        /// The default directory is "&lt;system temp&gt;\Selmerel". It is cached only after it was
        /// created; if creation fails the path is still returned but not cached, so the next call
        /// tries again.
        /// </summary>
        public static string TempDirectory
        {
            get
            {
                if (_tempDirectory != null)
                {
                    return _tempDirectory;
                }

                try
                {
                    var dir = FilePath.Combine(FilePath.GetTempPath(), STR_Selmerel);
                    FilePath.CreateDirectory(dir, null);
                    _tempDirectory = dir;
                    return dir;
                }
                catch (Exception)
                {
                    return FilePath.Combine(FilePath.GetTempPath(), STR_Selmerel);
                }
            }
            set
            {
                _tempDirectory = value;
            }
        }

        /// <summary>
        /// Example: prefix "exp" with extension "csv" gives "&lt;temp
        /// dir&gt;/exp_&lt;guid&gt;.csv". With a null prefix the file-name part is empty.
        /// </summary>
        public static string GetTempFileName(string prefix = null, string extension = null, string tempDirectory = null)
        {
            tempDirectory = GetAccessibleDirectory(tempDirectory);

            extension = extension ?? STR_TempExtension;
            // A missing leading dot is added, so "csv" becomes ".csv" and an empty extension
            // becomes ".".
            extension = extension.StartsWith(".") ? extension : "." + extension;

            string shortName = prefix == null ? "" : $"{prefix}_{Guid.NewGuid()}{extension}";
            return FilePath.Combine(tempDirectory, shortName);
        }

        /// <summary>
        /// Same naming as GetTempFileName but without a directory; nothing is created on disk.
        /// </summary>
        public static string GetTempFileNameOnly(string prefix = null, string extension = null, string tempDirectory = null)
        {
            extension = extension ?? STR_TempExtension;
            extension = extension.StartsWith(".") ? extension : "." + extension;

            return prefix != null ? $"{prefix}_{Guid.NewGuid()}{extension}" : "";
        }

        /// <summary>
        /// A null, empty or whitespace-only directory falls back to the default TempDirectory.
        /// </summary>
        private static string GetAccessibleDirectory(string userDefinedTempDirectory)
        {
            if (!string.IsNullOrWhiteSpace(userDefinedTempDirectory))
            {
                return userDefinedTempDirectory;
            }
            return TempDirectory;
        }

        /// <summary>
        /// There is no GUID, so repeated calls with the same arguments return the same path. A null
        /// prefix or an empty filename gives an empty name part, and only the default TempDirectory
        /// is used.
        /// </summary>
        public static string GetTempFileNameNoGuid(string filename, string prefix = null, string extension = null)
        {
            extension = extension ?? STR_TempExtension;
            extension = extension.StartsWith(".") ? extension : "." + extension;

            string shortName = prefix == null || string.IsNullOrEmpty(filename) ? "" : prefix + "_" + filename + extension;
            return FilePath.Combine(TempDirectory, shortName);
        }

        public static string GetTempPath()
        {
            return TempDirectory;
        }

        public static void Initialize()
        {
            JaldaLinContext.Logger?.Log();
            // Removes files left behind by earlier runs before this session starts using the
            // directory.
            DeleteFiles();
        }

        public static void Close()
        {
            try
            {
                DeleteFiles();
            }
            catch (Exception)
            {
            }
        }

        public static IEnumerable<string> GetMatchingFiles(string[] files)
        {
            // Returns only the top-level *.tmp1 files whose full path appears in files, compared
            // with the case-insensitive comparer from JaldaLinContext.
            var fileList = FilePath.GetFiles(TempDirectory, TempFileFilter, SearchOption.TopDirectoryOnly).Where(item => files.Contains(item, JaldaLinContext.Comparers.CaseInsensitiveComparer)).ToArray();
            return fileList;
        }

        private static void DeleteFiles()
        {
            try
            {
                // This is a substring test on the full path, so "a.pdfx" is also picked up. An
                // exception ends the loop, and the remaining files stay on disk.
                var fileList = FilePath.GetFiles(TempDirectory, null, SearchOption.TopDirectoryOnly).Where(s => GetFileExtensions.Any(s.Contains));
                foreach (var tempFile in fileList)
                {
                    FilePath.DeleteFile(tempFile, null);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// A new array is built on each access.
        /// </summary>
        private static IEnumerable<string> GetFileExtensions => new[] { STR_TempExtension, _HtmlExtension, _RdsExtension, _PdfExtension };

        /// <summary>
        /// Null means no directory has been created and cached yet.
        /// </summary>
        private static string _tempDirectory;
        private const string STR_Selmerel = "Selmerel";
        private const string TempFileFilter = "*.tmp1";
    }
}
