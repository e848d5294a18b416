/*
 * Exposes file system work as tool methods, each of which returns an McpToolResponse. The tools
 * cover reading and appending one file, a parallel line-by-line text search, and batch versions
 * that check, create, read, write, list, delete, copy, move, inspect and search many paths in one
 * call. Every method wraps its work in try/catch, so exceptions become an error response instead
 * of escaping to the caller. The batch methods share one shape: reject a null or empty array, loop
 * the items in input order, record a per-item result whose Status is "Success" or "Failed", count
 * both outcomes, and pass a summary to BuildSuccessResponse. Most methods run synchronously and
 * return through Task.FromResult; only the text search awaits asynchronous I/O.
 */
using System.IO;
using Selmerel.Core;
using Selmerel.Core.AI.MCP;
using Selmerel.DataTransfer;
using System.Collections.Concurrent;
using Selmerel.Core.AI.MCP.Attributes;

namespace Selmerel.TransferFlowUI.AI.MCP;

/// <summary>
/// Each public tool method handles its own errors, so a caller gets a response object even when the
/// underlying file operation throws.
/// </summary>
public class McpFileSystemUtilities : McpServiceBase, IMcpFileSystemUtilities
{
    public override string ServiceName => "McpFileSystemUtilities";
    public Guid ClientId { get; set; }
    public override string Category => "MCPUtilitiesClient";

    /// <summary>
    /// Loads the whole file into one string with File.ReadAllText, which picks the encoding from a
    /// byte order mark if one is present. A missing file or a denied read lands in the catch and is
    /// reported through BuildErrorResponse instead of a result.
    /// </summary>
    [McpTool(true, false)]
    public Task<McpToolResponse> ReadTextFile(string filePath)
    {
        try
        {
            var content = File.ReadAllText(filePath);
            return Task.FromResult(new McpToolResponse
            {
                Success = true,
                Result = content
            });
        }
        catch (Exception ex)
        {
            return Task.FromResult(BuildErrorResponse(ex));
        }
    }

    /// <summary>
    /// File.AppendAllText creates the file when it does not exist and adds no line break of its
    /// own, so callers must include any newline in content. The success message echoes the path
    /// that was written.
    /// </summary>
    [McpTool(true, false)]
    public Task<McpToolResponse> AppendTextToFile(string filePath, string content)
    {
        try
        {
            File.AppendAllText(filePath, content);
            return Task.FromResult(new McpToolResponse
            {
                Success = true,
                Result = $"Content appended successfully to file: {filePath}"
            });
        }
        catch (Exception ex)
        {
            return Task.FromResult(BuildErrorResponse(ex));
        }
    }

    /// <summary>
    /// Lists files whose names match fileNamePattern and reads them in parallel, line by line. Each
    /// line that contains searchPattern as a plain substring (not a regex) becomes an entry of the
    /// form "path:line: text". Entries from all files are pooled, then sorted, so the output order
    /// does not depend on which file finished first.
    /// </summary>
    [McpTool(true, false)]
    public async Task<McpToolResponse> SearchTextInFiles(string directoryPath, string searchPattern, string fileNamePattern = "*.*", bool caseSensitive = false, bool searchSubdirectories = false)
    {
        try
        {
            // With searchSubdirectories false, only files directly inside directoryPath are
            // scanned; nested folders are ignored.
            var searchOption = searchSubdirectories ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly;
            var files = FilePath.GetFiles(directoryPath, fileNamePattern, searchOption);
            var results = new ConcurrentBag<string>();
            // Both choices compare ordinally, so matching is by character code and ignores
            // culture. The ignore-case variant folds only letter case, so "Error" matches "ERROR"
            // and "error".
            var comparison = caseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
            // With CancellationToken.None the search cannot be stopped early; it runs until every
            // listed file has been read or has failed.
            var cancellationToken = CancellationToken.None;
            // Caps concurrency at the core count, so on an 8-core machine at most 8 files are open
            // and being read at once.
            var parallelOptions = new ParallelOptions
            {
                MaxDegreeOfParallelism = Environment.ProcessorCount,
                CancellationToken = cancellationToken
            };

            // Parallel search through files
            await Parallel.ForEachAsync(files, parallelOptions, async (file, ct) =>
            {
                // The per-file try keeps one unreadable file from aborting the whole search; its
                // failure becomes a result entry and the other files continue.
                try
                {
                    // FileShare.Read lets other readers share the file. An open still fails if
                    // another handle already holds write access, and that case reaches the catch
                    // below as an error entry.
                    await using var fileStream = new FileStream(
                        file,
                        FileMode.Open,
                        FileAccess.Read,
                        FileShare.Read
                    );

                    // The 81920-byte buffer cuts down on read calls for large files. BOM detection
                    // lets UTF-16 and UTF-8-with-BOM files be decoded correctly; files without a
                    // BOM are read as UTF-8.
                    using var reader = new StreamReader(
                        fileStream,
                        detectEncodingFromByteOrderMarks: true,
                        bufferSize: 81920
                    );

                    int lineNumber = 0;
                    // ReadLineAsync returns null at end of stream; the property pattern only binds
                    // non-null values, so the loop ends there.
                    while (await reader.ReadLineAsync(ct) is { } line)
                    {
                        lineNumber++;
                        // An empty searchPattern matches every line, because IndexOf returns 0 for
                        // an empty string. A null pattern throws here, and each file then reports
                        // an error entry instead.
                        if (line.IndexOf(searchPattern, comparison) >= 0)
                        {
                            // Trim removes leading indentation and trailing spaces from the shown
                            // text; the file path and line number still locate the exact line.
                            results.Add($"{file}:{lineNumber}: {line.Trim()}");
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Error entries go into the same bag as matches, so they are sorted together
                    // with them. Any error also makes the result count non-zero, which suppresses
                    // the "no matches" message.
                    results.Add($"Error reading file {file}: {ex.Message}");
                }
            });

            // OrderBy sorts whole strings, so a file's lines sort as text, not as numbers:
            // "a.txt:10: x" comes before "a.txt:2: y" because '1' sorts before '2'. The no-match
            // message reports files.Length, the number of files that were scanned.
            var searchResult = results.Count > 0
                ? string.Join("\n", results.OrderBy(r => r))
                : string.Format("No matches found for pattern '{0}' in {1} files.",
                    searchPattern,
                    files.Length);

            // Success is true whenever the search itself ran, even if every file produced only
            // error entries.
            return new McpToolResponse
            {
                Success = true,
                Result = searchResult
            };
        }
        catch (Exception ex)
        {
            // Reached for failures outside per-file reading, such as an exception while listing
            // the files. It returns an error response with no partial results.
            return BuildErrorResponse(ex);
        }
    }

    /// <summary>
    /// A path counts as existing if it is either a file or a directory. A path that exists as
    /// neither is still a "Success" item with Exists false; only empty paths or thrown exceptions
    /// are "Failed". For example, ["a.txt", "", "missing"] gives TotalCount 3, SuccessCount 2,
    /// ErrorCount 1.
    /// </summary>
    [McpTool(true, false)]
    public Task<McpToolResponse> CheckMultiplePathsExist(string[] paths)
    {
        try
        {
            // An empty or null array is rejected as a whole before any per-item work, unlike an
            // empty element, which only fails its own entry.
            if (paths == null || paths.Length == 0)
                return Task.FromResult(BuildErrorResponse("Paths array cannot be null or empty."));

            var results = new List<object>();
            var successCount = 0;
            var errorCount = 0;

            foreach (var path in paths)
            {
                try
                {
                    // Catches null and "" only; a whitespace-only path passes this check and goes
                    // on to the existence test.
                    if (string.IsNullOrEmpty(path))
                    {
                        results.Add(new { Path = path, Status = "Failed", Error = "Path cannot be null or empty" });
                        errorCount++;
                        continue;
                    }

                    var exists = FilePath.FileExists(path) || FilePath.DirectoryExists(path);

                    results.Add(new { Path = path, Exists = exists, Status = "Success" });
                    successCount++;
                }
                catch (Exception ex)
                {
                    results.Add(new { Path = path, Status = "Failed", Error = ex.Message });
                    errorCount++;
                }
            }

            // Each item bumps exactly one counter, so TotalCount always equals SuccessCount plus
            // ErrorCount, and Results has one entry per input path in input order.
            var summary = new
            {
                TotalCount = paths.Length,
                SuccessCount = successCount,
                ErrorCount = errorCount,
                Results = results.ToArray()
            };

            return Task.FromResult(BuildSuccessResponse(summary));
        }
        catch (Exception ex)
        {
            return Task.FromResult(BuildErrorResponse(ex));
        }
    }

    /// <summary>
    /// Creates each directory independently, so a failure on one path does not stop the directories
    /// after it from being attempted.
    /// </summary>
    [McpTool(true, false)]
    public Task<McpToolResponse> CreateMultipleDirectories(string[] directoryPaths)
    {
        try
        {
            if (directoryPaths == null || directoryPaths.Length == 0)
                return Task.FromResult(BuildErrorResponse("Directory paths array cannot be null or empty."));

            var results = new List<object>();
            var successCount = 0;
            var errorCount = 0;

            foreach (var dirPath in directoryPaths)
            {
                try
                {
                    // Null or empty entries are recorded as failures without calling
                    // CreateDirectory.
                    if (string.IsNullOrEmpty(dirPath))
                    {
                        results.Add(new { Path = dirPath, Status = "Failed", Error = "Directory path cannot be null or empty" });
                        errorCount++;
                        continue;
                    }

                    // Any exception from this call is caught per item and stored as that item's
                    // Error message.
                    FilePath.CreateDirectory(dirPath);

                    results.Add(new { Path = dirPath, Status = "Success" });
                    successCount++;
                }
                catch (Exception ex)
                {
                    results.Add(new { Path = dirPath, Status = "Failed", Error = ex.Message });
                    errorCount++;
                }
            }

            var summary = new
            {
                TotalCount = directoryPaths.Length,
                SuccessCount = successCount,
                ErrorCount = errorCount,
                Results = results.ToArray()
            };

            return Task.FromResult(BuildSuccessResponse(summary));
        }
        catch (Exception ex)
        {
            return Task.FromResult(BuildErrorResponse(ex));
        }
    }

    /// <summary>
    /// Each successful entry carries the file's full text, so the response size grows with the
    /// combined size of all files requested.
    /// </summary>
    [McpTool(true, false)]
    public Task<McpToolResponse> ReadMultipleTextFiles(string[] filePaths)
    {
        try
        {
            if (filePaths == null || filePaths.Length == 0)
                return Task.FromResult(BuildErrorResponse("File paths array cannot be null or empty."));

            var results = new List<object>();
            var successCount = 0;
            var errorCount = 0;

            foreach (var filePath in filePaths)
            {
                try
                {
                    // Empty entries are recorded as failures without touching the disk.
                    if (string.IsNullOrEmpty(filePath))
                    {
                        results.Add(new { FilePath = filePath, Status = "Failed", Error = "File path cannot be null or empty" });
                        errorCount++;
                        continue;
                    }

                    // A missing or locked file throws here and becomes a "Failed" entry; files
                    // later in the array are still read.
                    var content = File.ReadAllText(filePath);

                    results.Add(new
                    {
                        FilePath = filePath,
                        Content = content,
                        Status = "Success"
                    });
                    successCount++;
                }
                catch (Exception ex)
                {
                    results.Add(new { FilePath = filePath, Status = "Failed", Error = ex.Message });
                    errorCount++;
                }
            }

            var summary = new
            {
                TotalCount = filePaths.Length,
                SuccessCount = successCount,
                ErrorCount = errorCount,
                Results = results.ToArray()
            };

            return Task.FromResult(BuildSuccessResponse(summary));
        }
        catch (Exception ex)
        {
            return Task.FromResult(BuildErrorResponse(ex));
        }
    }

    /// <summary>
    /// Writes each request's Content to its FilePath. File.WriteAllText creates the file or
    /// replaces any existing contents completely, with no append mode.
    /// </summary>
    [McpTool(true, false)]
    public Task<McpToolResponse> WriteMultipleTextFiles(FileWriteRequest[] fileRequests)
    {
        try
        {
            if (fileRequests == null || fileRequests.Length == 0)
                return Task.FromResult(BuildErrorResponse("File requests array cannot be null or empty."));

            var results = new List<object>();
            var successCount = 0;
            var errorCount = 0;

            foreach (var request in fileRequests)
            {
                try
                {
                    // The path is validated per request, so one bad entry fails alone while the
                    // other requests are still written.
                    if (string.IsNullOrEmpty(request.FilePath))
                    {
                        results.Add(new { FilePath = request.FilePath, Status = "Failed", Error = "File path cannot be null or empty" });
                        errorCount++;
                        continue;
                    }

                    // A null Content is written as an empty string, which leaves an existing file
                    // truncated to zero length.
                    File.WriteAllText(request.FilePath, request.Content ?? string.Empty);

                    results.Add(new { FilePath = request.FilePath, Status = "Success" });
                    successCount++;
                }
                catch (Exception ex)
                {
                    results.Add(new { FilePath = request.FilePath, Status = "Failed", Error = ex.Message });
                    errorCount++;
                }
            }

            var summary = new
            {
                TotalCount = fileRequests.Length,
                SuccessCount = successCount,
                ErrorCount = errorCount,
                Results = results.ToArray()
            };

            return Task.FromResult(BuildSuccessResponse(summary));
        }
        catch (Exception ex)
        {
            return Task.FromResult(BuildErrorResponse(ex));
        }
    }

    /// <summary>
    /// Lists only the immediate children of each directory, files and subdirectories separately,
    /// with no recursion.
    /// </summary>
    [McpTool(true, false)]
    public Task<McpToolResponse> ListMultipleDirectoryContents(string[] directoryPaths)
    {
        try
        {
            if (directoryPaths == null || directoryPaths.Length == 0)
                return Task.FromResult(BuildErrorResponse("Directory paths array cannot be null or empty."));

            var results = new List<object>();
            var successCount = 0;
            var errorCount = 0;

            foreach (var dirPath in directoryPaths)
            {
                try
                {
                    // Empty entries fail before any listing call is made.
                    if (string.IsNullOrEmpty(dirPath))
                    {
                        results.Add(new { Path = dirPath, Status = "Failed", Error = "Directory path cannot be null or empty" });
                        errorCount++;
                        continue;
                    }
                    var files = FilePath.GetFiles(dirPath, null, SearchOption.TopDirectoryOnly);
                    var directories = FilePath.GetDirectories(dirPath);

                    // The counts are taken from the array lengths, so they always match the lists
                    // returned alongside them.
                    var contents = new
                    {
                        Files = files,
                        Directories = directories,
                        FileCount = files.Length,
                        DirectoryCount = directories.Length
                    };

                    results.Add(new { Path = dirPath, Contents = contents, Status = "Success" });
                    successCount++;
                }
                catch (Exception ex)
                {
                    results.Add(new { Path = dirPath, Status = "Failed", Error = ex.Message });
                    errorCount++;
                }
            }

            var summary = new
            {
                TotalCount = directoryPaths.Length,
                SuccessCount = successCount,
                ErrorCount = errorCount,
                Results = results.ToArray()
            };

            return Task.FromResult(BuildSuccessResponse(summary));
        }
        catch (Exception ex)
        {
            return Task.FromResult(BuildErrorResponse(ex));
        }
    }

    /// <summary>
    /// File.Delete does not throw when the target file is absent, so deleting a path that does not
    /// exist is reported as "Success".
    /// </summary>
    [McpTool(true, false)]
    public Task<McpToolResponse> DeleteMultipleFiles(string[] filePaths)
    {
        try
        {
            if (filePaths == null || filePaths.Length == 0)
                return Task.FromResult(BuildErrorResponse("File paths array cannot be null or empty."));

            var results = new List<object>();
            var successCount = 0;
            var errorCount = 0;

            foreach (var filePath in filePaths)
            {
                try
                {
                    // Null or empty entries fail here without any delete being attempted.
                    if (string.IsNullOrEmpty(filePath))
                    {
                        results.Add(new { FilePath = filePath, Status = "Failed", Error = "File path cannot be null or empty" });
                        errorCount++;
                        continue;
                    }

                    File.Delete(filePath);

                    results.Add(new { FilePath = filePath, Status = "Success" });
                    successCount++;
                }
                catch (Exception ex)
                {
                    results.Add(new { FilePath = filePath, Status = "Failed", Error = ex.Message });
                    errorCount++;
                }
            }

            var summary = new
            {
                TotalCount = filePaths.Length,
                SuccessCount = successCount,
                ErrorCount = errorCount,
                Results = results.ToArray()
            };

            return Task.FromResult(BuildSuccessResponse(summary));
        }
        catch (Exception ex)
        {
            return Task.FromResult(BuildErrorResponse(ex));
        }
    }

    /// <summary>
    /// Copies each request independently. Every result entry repeats both paths, so a caller can
    /// match outcomes to requests even when a path is missing.
    /// </summary>
    [McpTool(true, false)]
    public Task<McpToolResponse> CopyMultipleFiles(FileCopyRequest[] copyRequests)
    {
        try
        {
            if (copyRequests == null || copyRequests.Length == 0)
                return Task.FromResult(BuildErrorResponse("Copy requests array cannot be null or empty."));

            var results = new List<object>();
            var successCount = 0;
            var errorCount = 0;

            foreach (var request in copyRequests)
            {
                try
                {
                    // The source is checked first, so when both paths are empty only the source
                    // error is reported for that request.
                    if (string.IsNullOrEmpty(request.SourcePath))
                    {
                        results.Add(new { SourcePath = request.SourcePath, DestinationPath = request.DestinationPath, Status = "Failed", Error = "Source path cannot be null or empty" });
                        errorCount++;
                        continue;
                    }

                    if (string.IsNullOrEmpty(request.DestinationPath))
                    {
                        results.Add(new { SourcePath = request.SourcePath, DestinationPath = request.DestinationPath, Status = "Failed", Error = "Destination path cannot be null or empty" });
                        errorCount++;
                        continue;
                    }

                    // With Overwrite false, an existing destination makes File.Copy throw an
                    // IOException, which is recorded as that request's failure.
                    File.Copy(request.SourcePath, request.DestinationPath, request.Overwrite);

                    results.Add(new { SourcePath = request.SourcePath, DestinationPath = request.DestinationPath, Status = "Success" });
                    successCount++;
                }
                catch (Exception ex)
                {
                    results.Add(new { SourcePath = request.SourcePath, DestinationPath = request.DestinationPath, Status = "Failed", Error = ex.Message });
                    errorCount++;
                }
            }

            var summary = new
            {
                TotalCount = copyRequests.Length,
                SuccessCount = successCount,
                ErrorCount = errorCount,
                Results = results.ToArray()
            };

            return Task.FromResult(BuildSuccessResponse(summary));
        }
        catch (Exception ex)
        {
            return Task.FromResult(BuildErrorResponse(ex));
        }
    }

    /// <summary>
    /// Moves files one request at a time; a failed move leaves earlier completed moves in place.
    /// </summary>
    [McpTool(true, false)]
    public Task<McpToolResponse> MoveMultipleFiles(FileMoveRequest[] moveRequests)
    {
        try
        {
            if (moveRequests == null || moveRequests.Length == 0)
                return Task.FromResult(BuildErrorResponse("Move requests array cannot be null or empty."));

            var results = new List<object>();
            var successCount = 0;
            var errorCount = 0;

            foreach (var request in moveRequests)
            {
                try
                {
                    // As in the copy tool, the source path is validated before the destination
                    // path.
                    if (string.IsNullOrEmpty(request.SourcePath))
                    {
                        results.Add(new { SourcePath = request.SourcePath, DestinationPath = request.DestinationPath, Status = "Failed", Error = "Source path cannot be null or empty" });
                        errorCount++;
                        continue;
                    }

                    if (string.IsNullOrEmpty(request.DestinationPath))
                    {
                        results.Add(new { SourcePath = request.SourcePath, DestinationPath = request.DestinationPath, Status = "Failed", Error = "Destination path cannot be null or empty" });
                        errorCount++;
                        continue;
                    }

                    // This two-argument overload never overwrites, so an existing destination
                    // throws and that request is marked "Failed".
                    File.Move(request.SourcePath, request.DestinationPath);

                    results.Add(new { SourcePath = request.SourcePath, DestinationPath = request.DestinationPath, Status = "Success" });
                    successCount++;
                }
                catch (Exception ex)
                {
                    results.Add(new { SourcePath = request.SourcePath, DestinationPath = request.DestinationPath, Status = "Failed", Error = ex.Message });
                    errorCount++;
                }
            }

            var summary = new
            {
                TotalCount = moveRequests.Length,
                SuccessCount = successCount,
                ErrorCount = errorCount,
                Results = results.ToArray()
            };

            return Task.FromResult(BuildSuccessResponse(summary));
        }
        catch (Exception ex)
        {
            return Task.FromResult(BuildErrorResponse(ex));
        }
    }

    /// <summary>
    /// Reports the size in bytes and the creation, last-write and last-access times for each file.
    /// The times come from FileInfo's local-time properties.
    /// </summary>
    [McpTool(true, false)]
    public Task<McpToolResponse> GetMultipleFileInfo(string[] filePaths)
    {
        try
        {
            if (filePaths == null || filePaths.Length == 0)
                return Task.FromResult(BuildErrorResponse("File paths array cannot be null or empty."));

            var results = new List<object>();
            var successCount = 0;
            var errorCount = 0;

            foreach (var filePath in filePaths)
            {
                try
                {
                    if (string.IsNullOrEmpty(filePath))
                    {
                        results.Add(new { FilePath = filePath, Status = "Failed", Error = "File path cannot be null or empty" });
                        errorCount++;
                        continue;
                    }

                    // Constructing FileInfo does not touch the disk. The Length read below throws
                    // FileNotFoundException for a missing file, and that case is caught as the
                    // item's failure.
                    var fileInfo = new FileInfo(filePath);

                    var info = new
                    {
                        FileSize = fileInfo.Length,
                        CreatedAt = fileInfo.CreationTime,
                        ModifiedAt = fileInfo.LastWriteTime,
                        AccessedAt = fileInfo.LastAccessTime
                    };

                    results.Add(new
                    {
                        FilePath = filePath,
                        FileInfo = info,
                        Status = "Success"
                    });
                    successCount++;
                }
                catch (Exception ex)
                {
                    results.Add(new { FilePath = filePath, Status = "Failed", Error = ex.Message });
                    errorCount++;
                }
            }

            var summary = new
            {
                TotalCount = filePaths.Length,
                SuccessCount = successCount,
                ErrorCount = errorCount,
                Results = results.ToArray()
            };

            return Task.FromResult(BuildSuccessResponse(summary));
        }
        catch (Exception ex)
        {
            return Task.FromResult(BuildErrorResponse(ex));
        }
    }

    /// <summary>
    /// Here SearchPattern is a file-name pattern passed to the file listing, not text searched
    /// inside files as in SearchTextInFiles. Each request names its own directory, pattern and
    /// recursion choice.
    /// </summary>
    [McpTool(true, false)]
    public Task<McpToolResponse> SearchMultipleDirectories(FileSearchRequest[] searchRequests)
    {
        try
        {
            if (searchRequests == null || searchRequests.Length == 0)
                return Task.FromResult(BuildErrorResponse("Search requests array cannot be null or empty."));

            var results = new List<object>();
            var successCount = 0;
            var errorCount = 0;

            foreach (var request in searchRequests)
            {
                try
                {
                    if (string.IsNullOrEmpty(request.DirectoryPath))
                    {
                        results.Add(new { DirectoryPath = request.DirectoryPath, SearchPattern = request.SearchPattern, Status = "Failed", Error = "Directory path cannot be null or empty" });
                        errorCount++;
                        continue;
                    }

                    // An empty pattern is rejected per request, so every request must state which
                    // file names it wants.
                    if (string.IsNullOrEmpty(request.SearchPattern))
                    {
                        results.Add(new { DirectoryPath = request.DirectoryPath, SearchPattern = request.SearchPattern, Status = "Failed", Error = "Search pattern cannot be null or empty" });
                        errorCount++;
                        continue;
                    }

                    // Each request picks its own depth, so one batch can mix recursive and
                    // top-level searches.
                    var searchOption = request.SearchSubdirectories ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly;
                    var foundFiles = FilePath.GetFiles(request.DirectoryPath, request.SearchPattern, searchOption);

                    // Only the matched file paths and their count are returned; file contents are
                    // not read.
                    var searchResults = new
                    {
                        Files = foundFiles,
                        FileCount = foundFiles.Length
                    };

                    results.Add(new
                    {
                        DirectoryPath = request.DirectoryPath,
                        SearchPattern = request.SearchPattern,
                        Results = searchResults,
                        Status = "Success"
                    });
                    successCount++;
                }
                catch (Exception ex)
                {
                    results.Add(new { DirectoryPath = request.DirectoryPath, SearchPattern = request.SearchPattern, Status = "Failed", Error = ex.Message });
                    errorCount++;
                }
            }

            var summary = new
            {
                TotalCount = searchRequests.Length,
                SuccessCount = successCount,
                ErrorCount = errorCount,
                Results = results.ToArray()
            };

            return Task.FromResult(BuildSuccessResponse(summary));
        }
        catch (Exception ex)
        {
            return Task.FromResult(BuildErrorResponse(ex));
        }
    }
}
