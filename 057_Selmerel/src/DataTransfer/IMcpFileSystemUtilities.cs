using Selmerel.Core.AI.MCP;
namespace Selmerel.DataTransfer;

/// <summary>
/// Bulk file tools for agents; each batch call reports results per path in one response, so one
/// failing path need not fail the others.
/// </summary>
public interface IMcpFileSystemUtilities : Selmerel.DataContracts.AI.MCP.IMcpClientService
{
    /// <summary>
    /// Read the complete contents of a text file
    /// </summary>
    /// <param name="filePath">Path to the file to read</param>
    /// <returns>The contents of the file as a string</returns>
    Task<McpToolResponse> ReadTextFile(string filePath);

    /// <summary>
    /// Append content to the end of an existing file
    /// </summary>
    /// <param name="filePath">Path to the file</param>
    /// <param name="content">Content to append</param>
    Task<McpToolResponse> AppendTextToFile(
        string filePath,
        string content);

    /// <summary>
    /// Search for text within files in a directory
    /// </summary>
    /// <param name="directoryPath">Directory to search in</param>
    /// <param name="searchPattern">Text to search for (supports regex)</param>
    /// <param name="fileNamePattern">File name pattern to match (e.g., "*.txt", "*.log") </param>
    /// <param name="caseSensitive">Whether the search should be case sensitive</param>
    /// <param name="searchSubdirectories">Whether to search in subdirectories</param>
    Task<McpToolResponse> SearchTextInFiles(
        string directoryPath,
        string searchPattern,
        string fileNamePattern = "*.*",
        bool caseSensitive = false,
        bool searchSubdirectories = false);

    /// <summary>
    /// Check if multiple files or directories exist
    /// </summary>
    /// <param name="paths">Paths to check</param>
    Task<McpToolResponse> CheckMultiplePathsExist(string[] paths);

    /// <summary>
    /// Create multiple directories at once
    /// </summary>
    /// <param name="directoryPaths">Directory paths to create</param>
    Task<McpToolResponse> CreateMultipleDirectories(string[] directoryPaths);

    /// <summary>
    /// Read multiple text files at once
    /// </summary>
    /// <param name="filePaths">Paths to the files to read</param>
    Task<McpToolResponse> ReadMultipleTextFiles(string[] filePaths);

    /// <summary>
    /// Write text to multiple files at once
    /// </summary>
    /// <param name="fileRequests">Array of file paths and content to write</param>
    Task<McpToolResponse> WriteMultipleTextFiles(FileWriteRequest[] fileRequests);

    /// <summary>
    /// List contents of multiple directories at once
    /// </summary>
    /// <param name="directoryPaths">Directory paths to list</param>
    Task<McpToolResponse> ListMultipleDirectoryContents(string[] directoryPaths);

    /// <summary>
    /// Delete multiple files at once
    /// </summary>
    /// <param name="filePaths">Paths to the files to delete</param>
    Task<McpToolResponse> DeleteMultipleFiles(string[] filePaths);

    /// <summary>
    /// Copy multiple files to their destinations
    /// </summary>
    /// <param name="copyRequests">Array of source and destination file paths</param>
    Task<McpToolResponse> CopyMultipleFiles(FileCopyRequest[] copyRequests);

    /// <summary>
    /// Move multiple files to their destinations
    /// </summary>
    /// <param name="moveRequests">Array of source and destination file paths</param>
    Task<McpToolResponse> MoveMultipleFiles(FileMoveRequest[] moveRequests);

    /// <summary>
    /// Get information about multiple files and directories at once
    /// </summary>
    /// <param name="filePaths">Paths to the files or directories</param>
    Task<McpToolResponse> GetMultipleFileInfo(string[] filePaths);

    /// <summary>
    /// Search multiple directories for files matching criteria
    /// </summary>
    /// <param name="searchRequests">Search criteria for each directory</param>
    Task<McpToolResponse> SearchMultipleDirectories(FileSearchRequest[] searchRequests);
}
