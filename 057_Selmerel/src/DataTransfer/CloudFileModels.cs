namespace Selmerel.DataTransfer
{
    /// <summary>
    /// Represents a request to write content to a cloud file.
    /// </summary>
    public class CloudFileWriteRequest
    {
        /// <summary>
        /// Defaults to empty rather than null, so a request built without a path still carries a
        /// non-null string.
        /// </summary>
        public string CloudFilePath { get; set; } = string.Empty;
        /// <summary>
        /// Nullable, so a request may carry no content at all, distinct from empty content.
        /// </summary>
        public string? Content { get; set; }
    }

    /// <summary>
    /// Represents a request to copy a file on cloud storage.
    /// </summary>
    public class CloudFileCopyRequest
    {
        public string SourceCloudPath { get; set; } = string.Empty;
        public string DestinationCloudPath { get; set; } = string.Empty;
        /// <summary>
        /// Defaults to true, so a copy replaces an existing destination unless the caller sets this
        /// to false.
        /// </summary>
        public bool Overwrite { get; set; } = true;
    }

    /// <summary>
    /// Represents a request to move a file on cloud storage.
    /// </summary>
    public class CloudFileMoveRequest
    {
        public string SourceCloudPath { get; set; } = string.Empty;
        public string DestinationCloudPath { get; set; } = string.Empty;
    }

    /// <summary>
    /// Represents a request to search files on cloud storage.
    /// </summary>
    public class CloudFileSearchRequest
    {
        public string CloudDirectoryPath { get; set; } = string.Empty;
        public string SearchPattern { get; set; } = string.Empty;
        /// <summary>
        /// Defaults to false, so only the given directory is searched unless this is set.
        /// </summary>
        public bool SearchSubdirectories { get; set; }
    }
}
