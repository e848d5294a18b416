// Stand-in for the Rebex library (namespace Rebex.IO: file sets, transfer options and progress), written
// from the calls this product makes. It is not the vendor's code.
using System.Text.RegularExpressions;

namespace Rebex.IO
{
    /// <summary>How far a transfer or delete reaches below the given path.</summary>
    public enum TraversalMode
    {
        /// <summary>The path itself: a file, a wildcard mask, or the files directly in a directory.</summary>
        NonRecursive,
        /// <summary>The path and everything below it.</summary>
        Recursive,
        /// <summary>Files that match the mask in the directory only.</summary>
        MatchFilesShallow,
        /// <summary>Files that match the mask in the directory and all its subdirectories.</summary>
        MatchFilesDeep
    }

    public enum TransferMethod
    {
        Copy
    }

    public enum ActionOnExistingFiles
    {
        OverwriteAll
    }

    public enum TransferAction
    {
        Upload,
        Download,
        Move
    }

    public enum TransferProgressState
    {
        DirectoryProcessing,
        FileTransferring,
        DataBlockProcessed,
        FileTransferred
    }

    /// <summary>A file or directory on either side of a transfer.</summary>
    public class FileSystemItem
    {
        public string Name { get; set; }
        public string Path { get; set; }
        public bool IsDirectory { get; set; }
        public long Length { get; set; }
        public DateTime? LastWriteTime { get; set; }
    }

    /// <summary>A base path, a file mask and how deep to look.</summary>
    public class FileSet
    {
        public FileSet(string basePath, string pattern, TraversalMode mode)
        {
            BasePath = basePath;
            Pattern = pattern;
            Mode = mode;
        }

        public string BasePath { get; }
        public string Pattern { get; }
        public TraversalMode Mode { get; }
        /// <summary>Directories that hold matched files are listed with them.</summary>
        public bool ContainingDirectoriesIncluded { get; set; }
        /// <summary>Matched files are transferred into one target directory, without their subfolders.</summary>
        public bool Flatten { get; set; }

        public bool IsMatch(string name) => WildcardMatch(Pattern, name);

        internal static bool HasWildcards(string name) => name != null && name.IndexOfAny(new[] { '*', '?' }) >= 0;

        internal static bool WildcardMatch(string pattern, string name)
        {
            if (string.IsNullOrEmpty(pattern) || pattern == "*" || pattern == "*.*")
                return true;
            var regex = "^" + Regex.Escape(pattern).Replace("\\*", ".*").Replace("\\?", ".") + "$";
            return Regex.IsMatch(name ?? string.Empty, regex, RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
        }
    }

    /// <summary>Progress of a single- or multi-file transfer.</summary>
    public class TransferProgressChangedEventArgs : EventArgs
    {
        public TransferAction Action { get; init; }
        public TransferProgressState TransferState { get; init; }
        public FileSystemItem SourceItem { get; init; }
        public string TargetPath { get; init; }
        /// <summary>Bytes of the current file transferred so far.</summary>
        public long BytesTransferred { get; init; }
        public long BytesSinceLastEvent { get; init; }
        public long BytesPerSecond { get; init; }
        /// <summary>Bytes of all files of the batch.</summary>
        public long BytesTotal { get; init; }
        public int FilesTotal { get; init; }
        public int FilesProcessed { get; init; }
        public int FilesTransferred { get; init; }
        public double CurrentFileProgressPercentage { get; init; }
    }
}
