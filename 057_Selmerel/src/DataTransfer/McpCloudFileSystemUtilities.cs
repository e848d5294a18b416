using System.Collections.Concurrent;
using Selmerel.Core;
using Selmerel.Core.AI.MCP;
using Selmerel.Core.AI.MCP.Attributes;
using Selmerel.Core.Files;
using Selmerel.Transfer.AiAgent;

namespace Selmerel.DataTransfer;

public class McpCloudFileSystemUtilities: McpServiceServer, IMcpInternalSessionService
{
    public override string ServiceName => "CloudFileSystemUtilities";
    public override string Category => "CloudFileSystemUtilities";
    /// <summary>
    /// Read through GetFileContext on every path resolution, including from the parallel workers of
    /// SearchTextInFilesInCloud, so it has to be assigned before any tool runs.
    /// </summary>
    public AiAgentSession Session { get; set; }
    
    /// <summary>
    /// Gets the IFileContext for the current session.
    /// The agent session itself implements IFileContext.
    /// </summary>
    private IFileContext GetFileContext()
    {
        return Session;
    }

    #region Helper Methods

    /// <summary>
    /// Parses a cloud path (cp://) and returns connection name, raw path, provider and connection.
    /// </summary>
    private (string connectionName, string rawPath, IFSProvider provider, IFSConnection connection) ParseCloudPath(string cloudFilePath)
    {
        if (string.IsNullOrEmpty(cloudFilePath))
            throw new ArgumentException("Cloud file path cannot be null or empty.", nameof(cloudFilePath));

        if (!CloudPath.IsCloudPath(cloudFilePath))
            throw new ArgumentException($"The provided path '{cloudFilePath}' is not a valid cloud path. Expected format: cp://<connectionName>/path/to/file", nameof(cloudFilePath));

        string connectionName = CloudPath.GetConnectionName(cloudFilePath);
        var fileContext = GetFileContext();
        string rawPath = CloudPath.GetRawPath(cloudFilePath, fileContext);
        
        // Use context for connection resolution and provider/session information
        var connection = CloudPath.TryGetConnectionWithContext(fileContext, connectionName, cloudFilePath, true);

        // A null lookup result becomes InvalidOperationException, which each tool reports through
        // its catch block like any other failure.
        if (connection == null)
            throw new InvalidOperationException($"Connection '{connectionName}' not found or not accessible.");

        var provider = connection.GetProvider();
        // CreateConnection yields a new IFSConnection on every call and ownership passes to the
        // caller, which is why each tool keeps it in a local and disposes it in finally.
        var fsConnection = provider.CreateConnection(connection);

        // connectionName is returned alongside so copy and move can tell whether source and
        // destination share a connection.
        return (connectionName, rawPath, provider, fsConnection);
    }

    #endregion

    #region Single File Operations

    /// <summary>
    /// Opens the file read-only and decodes it whole with StreamReader's default UTF-8 plus
    /// byte-order-mark detection, returning the text as Result. Any failure, including a bad path
    /// or a missing connection, comes back as an error response rather than an exception.
    /// </summary>
    [McpTool]
    public Task<McpToolResponse> ReadTextFileInCloud(string cloudFilePath)
    {
        // Declared outside try so finally can dispose the connection when ParseCloudPath succeeded
        // and a later step threw; it stays null when parsing itself fails, and the
        // null-conditional dispose then does nothing.
        IFSConnection targetConnection = null;
        try
        {
            var (connectionName, rawPath, provider, connection) = ParseCloudPath(cloudFilePath);
            targetConnection = connection;

            // These using declarations end with the try block, so the reader and stream close
            // before finally disposes the connection they were opened on.
            using var fileStream = provider.Open(targetConnection, rawPath, FileMode.Open, FileAccess.Read);
            using var reader = new StreamReader(fileStream);
            
            string content = reader.ReadToEnd();
            return Task.FromResult(new McpToolResponse 
            { 
                Success = true, 
                Result = content 
            });
        }
        catch (Exception ex)
        {
            // Errors are packed into the response instead of faulting the returned Task, so
            // callers always receive a completed Task.
            return Task.FromResult(BuildErrorResponse(ex));
        }
        finally
        {
            targetConnection?.Dispose();
        }
    }

    /// <summary>
    /// Writes content to the end of the file through a StreamWriter. The writer is disposed when
    /// the try block ends, so its final flush runs inside the try. A failure there reaches the
    /// catch and replaces the success response that was already built.
    /// </summary>
    [McpTool]
    public Task<McpToolResponse> AppendTextToFileInCloud(string cloudFilePath, string content)
    {
        IFSConnection targetConnection = null;
        try
        {
            var (connectionName, rawPath, provider, connection) = ParseCloudPath(cloudFilePath);
            targetConnection = connection;

            // Append mode downloads an existing file first and uploads it with the new text on
            // close; a failed download is reported, never taken for a missing file.
            using var writeStream = provider.Open(targetConnection, rawPath, FileMode.Append, FileAccess.Write);
            using var writer = new StreamWriter(writeStream);
            // StreamWriter encodes as UTF-8 without a byte-order mark by default, so the appended
            // text adds no BOM in the middle of the file.
            writer.Write(content);
            
            return Task.FromResult(new McpToolResponse 
            { 
                Success = true, 
                Result = $"Content appended successfully to cloud file: {cloudFilePath}" 
            });
        }
        catch (Exception ex)
        {
            return Task.FromResult(BuildErrorResponse(ex));
        }
        finally
        {
            targetConnection?.Dispose();
        }
    }

    /// <summary>
    /// Lists files under the directory, filtered by fileNamePattern and optionally recursive, then
    /// scans each file line by line in parallel. Every line containing searchPattern is reported as
    /// "FullName:lineNumber: trimmed line". Line numbers start at 1, so a match on the third line
    /// of a.txt whose text is "  foo bar " yields "a.txt:3: foo bar".
    /// </summary>
    [McpTool]
    public async Task<McpToolResponse> SearchTextInFilesInCloud(string cloudDirectoryPath, string searchPattern, string fileNamePattern = "*.*", bool caseSensitive = false, bool searchSubdirectories = false)
    {
        IFSConnection targetConnection = null;
        try
        {
            var (connectionName, rawPath, provider, connection) = ParseCloudPath(cloudDirectoryPath);
            targetConnection = connection;

            // fileNamePattern filters by name at listing time; the default "*.*" is handed to the
            // provider as-is.
            var listOptions = new ListOptions(rawPath, fileNamePattern) { Recursive = searchSubdirectories };
            var files = provider.GetList(targetConnection, listOptions);
            
            // Ordinal compares exact UTF-16 code units, while OrdinalIgnoreCase folds case without
            // culture rules, so "FOO" finds "foo" only when caseSensitive is false.
            var comparison = caseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
            // A ConcurrentBag because the parallel workers add to it at the same time; it keeps no
            // order, hence the sort before output.
            var results = new ConcurrentBag<string>();
            
            // Directory entries are dropped here, so the "in N files" count in the no-match
            // message counts files only.
            var fileList = files.Where(x => !x.IsDirectory).ToList();
            
            // Create cancellation token
            var cancellationToken = CancellationToken.None;
            
            // Use Parallel.ForEach for better performance with many files
            var parallelOptions = new ParallelOptions
            {
                MaxDegreeOfParallelism = Environment.ProcessorCount,
                CancellationToken = cancellationToken
            };
            
            // Up to Environment.ProcessorCount files are read at once, all through the single
            // targetConnection opened above. Awaiting the loop means finally disposes that
            // connection only after every worker has finished.
            await Parallel.ForEachAsync(fileList, parallelOptions, async (file, ct) =>
            {
                // This per-file try keeps one unreadable file from failing the whole search. Its
                // error text goes into the same bag as the matches, counts toward results.Count
                // and is sorted in among them.
                try
                {
                    // Each listed entry's FullName goes back through CloudPath.GetRawPath with the
                    // session context before it is opened, the same conversion ParseCloudPath
                    // applies to the input path.
                    string filePath = CloudPath.GetRawPath(file.FullName, GetFileContext());
                    var fileStream = provider.Open(targetConnection, filePath, FileMode.Open, FileAccess.Read);
                    await using (fileStream)
                    using (var reader = new StreamReader(fileStream, encoding: null, true))
                    {
                        string line;
                        int lineNumber = 0;
                        // ReadLineAsync returns null only at end of stream; an empty line comes
                        // back as an empty string and still advances lineNumber.
                        while ((line = await reader.ReadLineAsync(ct)) != null)
                        {
                            lineNumber++;
                            // An empty searchPattern makes IndexOf return 0, so every line of
                            // every file matches. A null searchPattern throws here, and every file
                            // then contributes an error line instead.
                            if (line.IndexOf(searchPattern, comparison) >= 0)
                            {
                                // Trim affects only the reported text; the match was tested on the
                                // untrimmed line.
                                results.Add($"{file.FullName}:{lineNumber}: {line.Trim()}");
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Add error for this specific file but continue processing others
                    results.Add($"Error reading file {file.FullName}: {ex.Message}");
                }
            });
            
            // Sorting the whole string makes the output independent of thread timing and groups
            // lines by file. Line numbers are compared as text, though, so "a.txt:10: …" sorts
            // before "a.txt:2: …".
            var resultText = results.Count > 0 
                ? string.Join("\n", results.OrderBy(r => r))
                : $"No matches found for pattern '{searchPattern}' in {fileList.Count} files.";
            
            return new McpToolResponse 
            { 
                Success = true, 
                Result = resultText 
            };
        }
        catch (Exception ex)
        {
            // Only failures outside the parallel loop arrive here, such as a bad path or a failed
            // listing; per-file read errors were absorbed inside the loop.
            return BuildErrorResponse(ex);
        }
        finally
        {
            targetConnection?.Dispose();
        }
    }

    #endregion

    #region Batch File and Directory Operations

    /// <summary>
    /// Reports for each path whether an item of that name sits in its parent directory. An entry is
    /// Failed only when the path is empty or ParseCloudPath throws. Once a connection exists, any
    /// error while listing is read as "does not exist" and the entry still counts as Success.
    /// </summary>
    [McpTool]
    public Task<McpToolResponse> CheckMultiplePathsExistInCloud(string[] cloudPaths)
    {
        try
        {
            // A null or empty array is rejected with an error response, so no success response
            // from this or the other batch tools ever has Total zero.
            if (cloudPaths == null || cloudPaths.Length == 0)
                return Task.FromResult(BuildErrorResponse("Paths array cannot be null or empty."));

            var results = new List<object>();
            var successCount = 0;
            var failureCount = 0;

            // Each entry adds exactly one result and bumps exactly one counter, so in every
            // success response Successful plus Failed equals Total and Results follows input
            // order.
            foreach (var path in cloudPaths)
            {
                // Scoped per entry so each path gets its own connection, which finally disposes
                // before the next entry starts; the continue below still passes through finally,
                // with connection still null.
                IFSConnection connection = null;
                try
                {
                    if (string.IsNullOrEmpty(path))
                    {
                        results.Add(new { Path = path, Status = "Failed", Error = "Path cannot be null or empty" });
                        failureCount++;
                        continue;
                    }

                    var (connectionName, rawPath, provider, targetConnection) = ParseCloudPath(path);
                    connection = targetConnection;

                    // Check if path exists by listing its parent directory
                    bool exists = false;
                    try
                    {
                        // Get the parent directory and file/folder name
                        var directoryPath = Path.GetDirectoryName(rawPath);
                        var itemName = Path.GetFileName(rawPath);
                        
                        // A bare name like "report.txt" has an empty directory part and a root
                        // path gives null; both fall back to the platform's separator character as
                        // the directory to list.
                        if (string.IsNullOrEmpty(directoryPath))
                            directoryPath = Path.DirectorySeparatorChar.ToString(); // Root directory
                        
                        // List the directory contents to check if item exists
                        var listOptions = new ListOptions(directoryPath, "*") { Recursive = false };
                        var items = provider.GetList(connection, listOptions);
                        // Names compare case-insensitively, so "Report.TXT" counts as present when
                        // the listing holds "report.txt"; files and folders both match.
                        exists = items.Any(item => item.Name.Equals(itemName, StringComparison.OrdinalIgnoreCase));
                    }
                    catch
                    {
                        // Swallowing the error here means an unreachable parent directory reports
                        // Exists = false rather than a failed entry.
                        exists = false;
                    }

                    results.Add(new { Path = path, Exists = exists, Status = "Success" });
                    successCount++;
                }
                catch (Exception ex)
                {
                    results.Add(new { Path = path, Status = "Failed", Error = ex.Message });
                    failureCount++;
                }
                finally
                {
                    connection?.Dispose();
                }
            }

            // Success entries carry Path, Exists and Status, while failed ones carry Path, Status
            // and Error, so consumers must tell them apart by Status.
            var response = new { 
                Total = cloudPaths.Length, 
                Successful = successCount, 
                Failed = failureCount, 
                Results = results.ToArray() 
            };

            // Partial failures still yield a success response; the outcome of each path is only
            // visible in Failed and the per-entry Status.
            return Task.FromResult(BuildSuccessResponse(response));
        }
        catch (Exception ex)
        {
            // Reached only by errors outside the per-entry handling, such as while building the
            // summary or the response.
            return Task.FromResult(BuildErrorResponse(ex));
        }
    }

    /// <summary>
    /// Creates one folder per path through the provider's CreateFolder. Whether an existing folder
    /// or a missing parent is an error is up to the provider, and any exception it throws marks
    /// only that entry Failed.
    /// </summary>
    [McpTool]
    public Task<McpToolResponse> CreateMultipleDirectoriesInCloud(string[] cloudDirectoryPaths)
    {
        try
        {
            if (cloudDirectoryPaths == null || cloudDirectoryPaths.Length == 0)
                return Task.FromResult(BuildErrorResponse("Directory paths array cannot be null or empty."));

            var results = new List<object>();
            var successCount = 0;
            var failureCount = 0;

            foreach (var dirPath in cloudDirectoryPaths)
            {
                IFSConnection connection = null;
                try
                {
                    if (string.IsNullOrEmpty(dirPath))
                    {
                        results.Add(new { Path = dirPath, Status = "Failed", Error = "Directory path cannot be null or empty" });
                        failureCount++;
                        continue;
                    }

                    var (connectionName, rawPath, provider, targetConnection) = ParseCloudPath(dirPath);
                    connection = targetConnection;

                    provider.CreateFolder(connection, rawPath);
                    results.Add(new { Path = dirPath, Status = "Success" });
                    successCount++;
                }
                catch (Exception ex)
                {
                    results.Add(new { Path = dirPath, Status = "Failed", Error = ex.Message });
                    failureCount++;
                }
                finally
                {
                    connection?.Dispose();
                }
            }

            var response = new { 
                Total = cloudDirectoryPaths.Length, 
                Successful = successCount, 
                Failed = failureCount, 
                Results = results.ToArray() 
            };

            return Task.FromResult(BuildSuccessResponse(response));
        }
        catch (Exception ex)
        {
            return Task.FromResult(BuildErrorResponse(ex));
        }
    }

    /// <summary>
    /// Reads each file fully into memory and embeds its text as that entry's Content, so one
    /// response holds every file's text. A failed read leaves Content out of that entry.
    /// </summary>
    [McpTool]
    public Task<McpToolResponse> ReadMultipleTextFilesInCloud(string[] cloudFilePaths)
    {
        try
        {
            if (cloudFilePaths == null || cloudFilePaths.Length == 0)
                return Task.FromResult(BuildErrorResponse("File paths array cannot be null or empty."));

            var results = new List<object>();
            var successCount = 0;
            var failureCount = 0;

            foreach (var filePath in cloudFilePaths)
            {
                IFSConnection connection = null;
                try
                {
                    if (string.IsNullOrEmpty(filePath))
                    {
                        results.Add(new { Path = filePath, Status = "Failed", Error = "File path cannot be null or empty" });
                        failureCount++;
                        continue;
                    }

                    var (connectionName, rawPath, provider, targetConnection) = ParseCloudPath(filePath);
                    connection = targetConnection;

                    // The stream and reader close at the end of each iteration's try block, ahead
                    // of the finally that disposes that entry's connection.
                    using var fileStream = provider.Open(connection, rawPath, FileMode.Open, FileAccess.Read);
                    using var reader = new StreamReader(fileStream);
                    
                    string content = reader.ReadToEnd();
                    results.Add(new { Path = filePath, Content = content, Status = "Success" });
                    successCount++;
                }
                catch (Exception ex)
                {
                    results.Add(new { Path = filePath, Status = "Failed", Error = ex.Message });
                    failureCount++;
                }
                finally
                {
                    connection?.Dispose();
                }
            }

            var response = new { 
                Total = cloudFilePaths.Length, 
                Successful = successCount, 
                Failed = failureCount, 
                Results = results.ToArray() 
            };

            return Task.FromResult(BuildSuccessResponse(response));
        }
        catch (Exception ex)
        {
            return Task.FromResult(BuildErrorResponse(ex));
        }
    }

    /// <summary>
    /// Writes each request's Content to its CloudFilePath, opening with FileMode.OpenOrCreate and
    /// FileAccess.Write so a file that does not exist yet is asked to be created.
    /// </summary>
    [McpTool]
    public Task<McpToolResponse> WriteMultipleTextFilesInCloud(CloudFileWriteRequest[] fileRequests)
    {
        try
        {
            if (fileRequests == null || fileRequests.Length == 0)
                return Task.FromResult(BuildErrorResponse("File requests array cannot be null or empty."));

            var results = new List<object>();
            var successCount = 0;
            var failureCount = 0;

            foreach (var job in fileRequests)
            {
                IFSConnection connection = null;
                try
                {
                    // Only the path is validated; a null Content is accepted and written as an
                    // empty string below.
                    if (string.IsNullOrEmpty(job.CloudFilePath))
                    {
                        results.Add(new { Path = job.CloudFilePath, Status = "Failed", Error = "File path cannot be null or empty" });
                        failureCount++;
                        continue;
                    }

                    var (connectionName, rawPath, provider, targetConnection) = ParseCloudPath(job.CloudFilePath);
                    connection = targetConnection;

                    using var fileStream = provider.Open(connection, rawPath, FileMode.OpenOrCreate, FileAccess.Write);
                    // The writer flushes on dispose at the end of the try block, so a write that
                    // fails only when the stream closes is still caught and recorded as Failed for
                    // that entry.
                    using var writer = new StreamWriter(fileStream);
                    
                    writer.Write(job.Content ?? string.Empty);
                    results.Add(new { Path = job.CloudFilePath, Status = "Success" });
                    successCount++;
                }
                catch (Exception ex)
                {
                    results.Add(new { Path = job.CloudFilePath, Status = "Failed", Error = ex.Message });
                    failureCount++;
                }
                finally
                {
                    connection?.Dispose();
                }
            }

            var response = new { 
                Total = fileRequests.Length, 
                Successful = successCount, 
                Failed = failureCount, 
                Results = results.ToArray() 
            };

            return Task.FromResult(BuildSuccessResponse(response));
        }
        catch (Exception ex)
        {
            return Task.FromResult(BuildErrorResponse(ex));
        }
    }

    /// <summary>
    /// Lists each directory one level deep with the "*" pattern and splits the entries into file
    /// names and folder names, returning bare names with their counts.
    /// </summary>
    [McpTool]
    public Task<McpToolResponse> ListMultipleDirectoryContentsInCloud(string[] cloudDirectoryPaths)
    {
        try
        {
            if (cloudDirectoryPaths == null || cloudDirectoryPaths.Length == 0)
                return Task.FromResult(BuildErrorResponse("Directory paths array cannot be null or empty."));

            var results = new List<object>();
            var successCount = 0;
            var failureCount = 0;

            foreach (var dirPath in cloudDirectoryPaths)
            {
                IFSConnection connection = null;
                try
                {
                    if (string.IsNullOrEmpty(dirPath))
                    {
                        results.Add(new { Path = dirPath, Status = "Failed", Error = "Directory path cannot be null or empty" });
                        failureCount++;
                        continue;
                    }

                    var (connectionName, rawPath, provider, targetConnection) = ParseCloudPath(dirPath);
                    connection = targetConnection;

                    var listOptions = new ListOptions(rawPath, "*") { Recursive = false };
                    // ToList materializes the listing once so the two filters below read the same
                    // snapshot instead of enumerating the provider's result twice.
                    var items = provider.GetList(connection, listOptions).ToList();
                    
                    var files = items.Where(item => !item.IsDirectory).Select(item => item.Name).ToArray();
                    var directories = items.Where(item => item.IsDirectory).Select(item => item.Name).ToArray();
                    
                    var directoryInfo = new { Files = files, Directories = directories, FileCount = files.Length, DirectoryCount = directories.Length };
                    results.Add(new { Path = dirPath, DirectoryInfo = directoryInfo, Status = "Success" });
                    successCount++;
                }
                catch (Exception ex)
                {
                    results.Add(new { Path = dirPath, Status = "Failed", Error = ex.Message });
                    failureCount++;
                }
                finally
                {
                    connection?.Dispose();
                }
            }

            var response = new { 
                Total = cloudDirectoryPaths.Length, 
                Successful = successCount, 
                Failed = failureCount, 
                Results = results.ToArray() 
            };

            return Task.FromResult(BuildSuccessResponse(response));
        }
        catch (Exception ex)
        {
            return Task.FromResult(BuildErrorResponse(ex));
        }
    }

    /// <summary>
    /// Deletes each file through the provider's DeleteFile, one connection per entry. How a missing
    /// file is treated depends on the provider, and one failed deletion doesn't stop the rest.
    /// </summary>
    [McpTool]
    public Task<McpToolResponse> DeleteMultipleFilesInCloud(string[] cloudFilePaths)
    {
        try
        {
            if (cloudFilePaths == null || cloudFilePaths.Length == 0)
                return Task.FromResult(BuildErrorResponse("File paths array cannot be null or empty."));

            var results = new List<object>();
            var successCount = 0;
            var failureCount = 0;

            foreach (var filePath in cloudFilePaths)
            {
                IFSConnection connection = null;
                try
                {
                    if (string.IsNullOrEmpty(filePath))
                    {
                        results.Add(new { Path = filePath, Status = "Failed", Error = "File path cannot be null or empty" });
                        failureCount++;
                        continue;
                    }

                    var (connectionName, rawPath, provider, targetConnection) = ParseCloudPath(filePath);
                    connection = targetConnection;

                    provider.DeleteFile(connection, rawPath);
                    results.Add(new { Path = filePath, Status = "Success" });
                    successCount++;
                }
                catch (Exception ex)
                {
                    results.Add(new { Path = filePath, Status = "Failed", Error = ex.Message });
                    failureCount++;
                }
                finally
                {
                    connection?.Dispose();
                }
            }

            var response = new { 
                Total = cloudFilePaths.Length, 
                Successful = successCount, 
                Failed = failureCount, 
                Results = results.ToArray() 
            };

            return Task.FromResult(BuildSuccessResponse(response));
        }
        catch (Exception ex)
        {
            return Task.FromResult(BuildErrorResponse(ex));
        }
    }

    /// <summary>
    /// Copies each source to its destination. When both paths name the same connection, the
    /// provider's own Copy runs with the request's Overwrite flag. Otherwise the bytes are streamed
    /// from one connection to the other.
    /// </summary>
    [McpTool]
    public Task<McpToolResponse> CopyMultipleFilesInCloud(CloudFileCopyRequest[] copyRequests)
    {
        try
        {
            if (copyRequests == null || copyRequests.Length == 0)
                return Task.FromResult(BuildErrorResponse("Copy requests array cannot be null or empty."));

            var results = new List<object>();
            var successCount = 0;
            var failureCount = 0;

            foreach (var job in copyRequests)
            {
                IFSConnection sourceConnection = null;
                IFSConnection destConnection = null;
                try
                {
                    // Both paths are checked before any parsing, so a request with an empty
                    // destination never opens a source connection.
                    if (string.IsNullOrEmpty(job.SourceCloudPath))
                    {
                        results.Add(new { Source = job.SourceCloudPath, Destination = job.DestinationCloudPath, Status = "Failed", Error = "Source path cannot be null or empty" });
                        failureCount++;
                        continue;
                    }

                    if (string.IsNullOrEmpty(job.DestinationCloudPath))
                    {
                        results.Add(new { Source = job.SourceCloudPath, Destination = job.DestinationCloudPath, Status = "Failed", Error = "Destination path cannot be null or empty" });
                        failureCount++;
                        continue;
                    }

                    // Both paths are parsed before any data moves. If the destination fails to
                    // parse, the source connection is already stored and finally still disposes
                    // it.
                    var (sourceConnName, sourceRawPath, sourceProvider, sourceConn) = ParseCloudPath(job.SourceCloudPath);
                    sourceConnection = sourceConn;

                    var (destConnName, destRawPath, destProvider, destConn) = ParseCloudPath(job.DestinationCloudPath);
                    destConnection = destConn;

                    // If same connection, use provider's copy method
                    if (sourceConnName == destConnName)
                    {
                        // Reached when the two connection names are equal by ordinal,
                        // case-sensitive string comparison; names differing only in case take the
                        // streaming branch instead.
                        sourceProvider.Copy(sourceConnection, sourceRawPath, destRawPath, job.Overwrite);
                    }
                    else
                    {
                        // Cross-connection copy: read from source, write to destination
                        using (var sourceStream = sourceProvider.Open(sourceConnection, sourceRawPath, FileMode.Open, FileAccess.Read))
                        using (var destStream = destProvider.Open(destConnection, destRawPath, job.Overwrite ? FileMode.Create : FileMode.CreateNew, FileAccess.Write))
                        {
                            // Overwrite maps to FileMode.Create, otherwise to CreateNew, which by
                            // FileMode's meaning asks to fail when the destination already exists.
                            // Both streams close at the end of this using block, before the result
                            // is recorded.
                            sourceStream.CopyTo(destStream);
                        }
                    }

                    results.Add(new { Source = job.SourceCloudPath, Destination = job.DestinationCloudPath, Status = "Success" });
                    successCount++;
                }
                catch (Exception ex)
                {
                    results.Add(new { Source = job.SourceCloudPath, Destination = job.DestinationCloudPath, Status = "Failed", Error = ex.Message });
                    failureCount++;
                }
                finally
                {
                    // Each connection is disposed on its own, whichever branch ran and whether or
                    // not it was ever assigned.
                    sourceConnection?.Dispose();
                    destConnection?.Dispose();
                }
            }

            var response = new { 
                Total = copyRequests.Length, 
                Successful = successCount, 
                Failed = failureCount, 
                Results = results.ToArray() 
            };

            return Task.FromResult(BuildSuccessResponse(response));
        }
        catch (Exception ex)
        {
            return Task.FromResult(BuildErrorResponse(ex));
        }
    }

    /// <summary>
    /// Moves each file. When the connection name is the same, the provider's Rename is used. Across
    /// different connections the bytes are copied and the source is then deleted, and there the
    /// destination is always opened with FileMode.Create.
    /// </summary>
    [McpTool]
    public Task<McpToolResponse> MoveMultipleFilesInCloud(CloudFileMoveRequest[] moveRequests)
    {
        try
        {
            if (moveRequests == null || moveRequests.Length == 0)
                return Task.FromResult(BuildErrorResponse("Move requests array cannot be null or empty."));

            var results = new List<object>();
            var successCount = 0;
            var failureCount = 0;

            foreach (var job in moveRequests)
            {
                IFSConnection sourceConnection = null;
                IFSConnection destConnection = null;
                try
                {
                    if (string.IsNullOrEmpty(job.SourceCloudPath))
                    {
                        results.Add(new { Source = job.SourceCloudPath, Destination = job.DestinationCloudPath, Status = "Failed", Error = "Source path cannot be null or empty" });
                        failureCount++;
                        continue;
                    }

                    if (string.IsNullOrEmpty(job.DestinationCloudPath))
                    {
                        results.Add(new { Source = job.SourceCloudPath, Destination = job.DestinationCloudPath, Status = "Failed", Error = "Destination path cannot be null or empty" });
                        failureCount++;
                        continue;
                    }

                    var (sourceConnName, sourceRawPath, sourceProvider, sourceConn) = ParseCloudPath(job.SourceCloudPath);
                    sourceConnection = sourceConn;

                    var (destConnName, destRawPath, destProvider, destConn) = ParseCloudPath(job.DestinationCloudPath);
                    destConnection = destConn;

                    // If same connection, use provider's rename method
                    if (sourceConnName == destConnName)
                    {
                        sourceProvider.Rename(sourceConnection, sourceRawPath, destRawPath);
                    }
                    else
                    {
                        // Cross-connection move: copy then delete
                        using (var sourceStream = sourceProvider.Open(sourceConnection, sourceRawPath, FileMode.Open, FileAccess.Read))
                        using (var destStream = destProvider.Open(destConnection, destRawPath, FileMode.Create, FileAccess.Write))
                        {
                            // The using block ends before DeleteFile, so the destination stream is
                            // closed and complete before the source is removed.
                            sourceStream.CopyTo(destStream);
                        }
                        // If this delete throws, the copy already sits at the destination while
                        // the source remains, and the entry is reported Failed.
                        sourceProvider.DeleteFile(sourceConnection, sourceRawPath);
                    }

                    results.Add(new { Source = job.SourceCloudPath, Destination = job.DestinationCloudPath, Status = "Success" });
                    successCount++;
                }
                catch (Exception ex)
                {
                    results.Add(new { Source = job.SourceCloudPath, Destination = job.DestinationCloudPath, Status = "Failed", Error = ex.Message });
                    failureCount++;
                }
                finally
                {
                    sourceConnection?.Dispose();
                    destConnection?.Dispose();
                }
            }

            var response = new { 
                Total = moveRequests.Length, 
                Successful = successCount, 
                Failed = failureCount, 
                Results = results.ToArray() 
            };

            return Task.FromResult(BuildSuccessResponse(response));
        }
        catch (Exception ex)
        {
            return Task.FromResult(BuildErrorResponse(ex));
        }
    }

    /// <summary>
    /// Looks up each path by listing its parent directory one level deep and taking the first entry
    /// whose name matches case-insensitively. It then reports that entry's creation time, last
    /// write time and whether it is a folder.
    /// </summary>
    [McpTool]
    public Task<McpToolResponse> GetMultipleFileInfoInCloud(string[] cloudFilePaths)
    {
        try
        {
            if (cloudFilePaths == null || cloudFilePaths.Length == 0)
                return Task.FromResult(BuildErrorResponse("File paths array cannot be null or empty."));

            var results = new List<object>();
            var successCount = 0;
            var failureCount = 0;

            foreach (var filePath in cloudFilePaths)
            {
                IFSConnection connection = null;
                try
                {
                    if (string.IsNullOrEmpty(filePath))
                    {
                        results.Add(new { Path = filePath, Status = "Failed", Error = "File path cannot be null or empty" });
                        failureCount++;
                        continue;
                    }

                    var (connectionName, rawPath, provider, targetConnection) = ParseCloudPath(filePath);
                    connection = targetConnection;

                    // Get file info by listing the parent directory and finding the specific file
                    var directoryPath = Path.GetDirectoryName(rawPath);
                    var fileName = Path.GetFileName(rawPath);
                    
                    if (string.IsNullOrEmpty(directoryPath))
                        directoryPath = Path.DirectorySeparatorChar.ToString(); // Root directory
                    
                    var listOptions = new ListOptions(directoryPath, "*") { Recursive = false };
                    var items = provider.GetList(connection, listOptions);
                    // FirstOrDefault picks the first case-insensitive match, so if the listing
                    // holds both "a.txt" and "A.txt", whichever is listed first is reported.
                    var fileInfo = items.FirstOrDefault(item => item.Name.Equals(fileName, StringComparison.OrdinalIgnoreCase));
                    
                    // A missing entry becomes FileNotFoundException so it flows into the shared
                    // catch and is recorded with its message like any other failure.
                    if (fileInfo == null)
                        throw new FileNotFoundException($"File or directory not found: {filePath}");

                    var info = new { 
                        CreationTime = fileInfo.CreationTime,
                        LastWriteTime = fileInfo.LastWriteTime,
                        IsDirectory = fileInfo.IsDirectory
                    };

                    results.Add(new { Path = filePath, FileInfo = info, Status = "Success" });
                    successCount++;
                }
                catch (Exception ex)
                {
                    results.Add(new { Path = filePath, Status = "Failed", Error = ex.Message });
                    failureCount++;
                }
                finally
                {
                    connection?.Dispose();
                }
            }

            var response = new { 
                Total = cloudFilePaths.Length, 
                Successful = successCount, 
                Failed = failureCount, 
                Results = results.ToArray() 
            };

            return Task.FromResult(BuildSuccessResponse(response));
        }
        catch (Exception ex)
        {
            return Task.FromResult(BuildErrorResponse(ex));
        }
    }

    /// <summary>
    /// Runs one name-based listing per request. SearchPattern is the listing's file-name filter,
    /// not text inside files, so unlike SearchTextInFilesInCloud no file content is read. Each
    /// request chooses its own recursion through SearchSubdirectories.
    /// </summary>
    [McpTool]
    public Task<McpToolResponse> SearchMultipleDirectoriesInCloud(CloudFileSearchRequest[] searchRequests)
    {
        try
        {
            if (searchRequests == null || searchRequests.Length == 0)
                return Task.FromResult(BuildErrorResponse("Search requests array cannot be null or empty."));

            var results = new List<object>();
            var successCount = 0;
            var failureCount = 0;

            foreach (var job in searchRequests)
            {
                IFSConnection connection = null;
                try
                {
                    if (string.IsNullOrEmpty(job.CloudDirectoryPath))
                    {
                        results.Add(new { Directory = job.CloudDirectoryPath, SearchPattern = job.SearchPattern, Status = "Failed", Error = "Directory path cannot be null or empty" });
                        failureCount++;
                        continue;
                    }

                    // Unlike the single-directory search, an empty pattern is rejected here
                    // instead of falling back to a default.
                    if (string.IsNullOrEmpty(job.SearchPattern))
                    {
                        results.Add(new { Directory = job.CloudDirectoryPath, SearchPattern = job.SearchPattern, Status = "Failed", Error = "Search pattern cannot be null or empty" });
                        failureCount++;
                        continue;
                    }

                    var (connectionName, rawPath, provider, targetConnection) = ParseCloudPath(job.CloudDirectoryPath);
                    connection = targetConnection;

                    var listOptions = new ListOptions(rawPath, job.SearchPattern) { Recursive = job.SearchSubdirectories };
                    var items = provider.GetList(connection, listOptions).ToList();
                    // Only files are kept, and each is reported by FullName rather than the bare
                    // Name that ListMultipleDirectoryContentsInCloud returns.
                    var matchingFiles = items.Where(item => !item.IsDirectory).Select(item => item.FullName).ToArray();
                    
                    var searchResults = new { Files = matchingFiles, FileCount = matchingFiles.Length };
                    results.Add(new { Directory = job.CloudDirectoryPath, SearchPattern = job.SearchPattern, SearchResults = searchResults, Status = "Success" });
                    successCount++;
                }
                catch (Exception ex)
                {
                    results.Add(new { Directory = job.CloudDirectoryPath, SearchPattern = job.SearchPattern, Status = "Failed", Error = ex.Message });
                    failureCount++;
                }
                finally
                {
                    connection?.Dispose();
                }
            }

            // Same summary shape as the other batch tools, with Directory and SearchPattern in
            // place of Path in each entry.
            var response = new { 
                Total = searchRequests.Length, 
                Successful = successCount, 
                Failed = failureCount, 
                Results = results.ToArray() 
            };

            return Task.FromResult(BuildSuccessResponse(response));
        }
        catch (Exception ex)
        {
            return Task.FromResult(BuildErrorResponse(ex));
        }
    }

    #endregion
}
