/*
 * Handles web uploads of documents. Each file is checked by extension, hashed with SHA-256 and
 * copied into a staging area under a unique name. A Documents row is then saved to get an id, and
 * a DocumentTracking row is saved that points to that id. Per-file outcomes are gathered into one
 * UploadFilesResponse. Public entry points run inside ExecuteAsync, which turns an exception that
 * escapes into a server-error response instead of throwing.
 */
using Selmerel.Core;
using Microsoft.AspNetCore.Http;
using System.Security.Cryptography;

namespace Selmerel.Transfer.Server.Docspire;

public class DocspireManager
{
    /// <summary>
    /// Both persisters are built from the host in the constructor. This one writes tracking rows;
    /// _documentsPersister writes the Documents rows whose ids the tracking rows reference.
    /// </summary>
    private readonly IServerComponentHost _host;
    private readonly DocumentTrackingPersister _persister;
    private readonly DocumentsPersister _documentsPersister;

    public DocspireManager(IServerComponentHost host)
    {
        _host = host;
        _persister = new DocumentTrackingPersister(host);
        _documentsPersister = new DocumentsPersister(host);
    }

    public async Task<Response<IEnumerable<DocumentTracking>>> GetTrackingByDocumentIdAsync(string documentId)
    {
        return await ExecuteAsync(async () =>
        {
            // ToList runs any deferred query inside the lambda, so errors raised while enumerating
            // still reach ExecuteAsync's catch.
            var trackingRecords = _persister.GetTrackingByDocumentId(documentId);
            return new Response<IEnumerable<DocumentTracking>> { Result = trackingRecords.ToList(), HttpCode = HttpResponseCode.AOk };
        });
    }
    
    public async Task<Response<UploadFilesResponse>> UploadFilesAsync(IFormFileCollection files)
    {
        return await ExecuteAsync(async () =>
        {
            var response = new UploadFilesResponse();
            var uploadedFilesInfo = new List<UploadedFileInfo>();
            var errors = new List<string>();

            // A null or empty collection is rejected with BadRequest before any staging path is
            // resolved or any file is touched.
            if (files == null || files.Count == 0)
            {
                return new Response<UploadFilesResponse> 
                { 
                    Result = new UploadFilesResponse { Success = false, ErrorMessage = "No files provided" }, 
                    HttpCode = HttpResponseCode.BadRequest 
                };
            }

            // Use host-aware path resolution for staging directory
            string stagingDirectory = GetUserStagingDirectory();

            // Files are handled one at a time and independently, so one failure does not stop the
            // rest.
            foreach (var file in files)
            {
                try
                {
                    // ProcessFileUploadAsync turns its own exceptions into a failed result. The
                    // catch below only sees exceptions that escape it.
                    var fileUploadResult = await ProcessFileUploadAsync(file, stagingDirectory);
                    if (fileUploadResult.Success)
                    {
                        uploadedFilesInfo.Add(fileUploadResult.FileInfo!);
                    }
                    else
                    {
                        errors.Add(fileUploadResult.ErrorMessage!);
                    }
                }
                catch (Exception ex)
                {
                    errors.Add($"Error processing {file.FileName}: {ex.Message}");
                }
            }

            // Success needs at least one saved file. For example, 3 files with 1 saved and 2
            // rejected give Success true, SuccessfulUploads 1, FailedUploads 2 and HTTP AOk.
            // ErrorMessage is left unset on this path.
            response.Success = uploadedFilesInfo.Count > 0;
            response.UploadedFiles = uploadedFilesInfo;
            response.Errors = errors;
            response.TotalFiles = files.Count;
            response.SuccessfulUploads = uploadedFilesInfo.Count;
            response.FailedUploads = errors.Count;

            // BadRequest is returned only when every file failed.
            var statusCode = response.Success ? HttpResponseCode.AOk : HttpResponseCode.BadRequest;

            return new Response<UploadFilesResponse> { Result = response, HttpCode = statusCode };
        });
    }

    /// <summary>
    /// The steps run in a fixed order: extension check, tracking id, hash, staging copy, Documents
    /// save, tracking save. The tracking record needs the id that SaveDocument returns, so the
    /// Documents row must be written first.
    /// </summary>
    private async Task<FileUploadResult> ProcessFileUploadAsync(IFormFile file, string stagingDirectory)
    {
        try
        {
            // Validate file type
            if (!IsValidFileType(file.FileName))
            {
                // Rejection by extension returns a failed result instead of throwing, so the
                // caller records it as an ordinary error message.
                return new FileUploadResult
                {
                    Success = false,
                    ErrorMessage = $"Invalid file type for {file.FileName}. Supported types: PNG, JPG, DOC, DOCX, CSV, XLSX, PDF"
                };
            }

            // Generate unique tracking ID
            string trackingId = GenerateTrackingId();

            // Calculate file hash for de-duplication
            string fileHash = await CalculateFileHashAsync(file);

            // Save file to staging directory
            string stagingFilePath = Path.Combine(stagingDirectory, $"{trackingId}_{Path.GetFileName(file.FileName)}");
            // For an upload named report.pdf, the target is <staging>/Docspire/Uploads/TRK_<32 hex
            // digits>_report.pdf. Path.GetFileName drops any directory parts in the
            // client-supplied name.
            await SaveFileToStagingAsync(file, stagingFilePath);

            // Create document entry
            var document = new Documents
            {
                FileName = file.FileName,
                DocumentType = GetDocumentType(file.FileName),
                Priority = DocumentPriority.Normal,
                IsScanned = false,
                NumberOfPages = 1, // Default for now
                FilePath = new FilePath(stagingFilePath),
                CreateDtTm = DateTime.UtcNow,
                UpdateDtTm = DateTime.UtcNow
            };

            // Save document to database
            long documentId = SaveDocument(document);

            // Create tracking record
            var documentTracking = new DocumentTracking
            {
                DocumentId = documentId,
                FileName = file.FileName,
                FileType = GetFileType(file.FileName),
                DocumentType = GetDocumentType(file.FileName),
                FileSize = file.Length,
                FileHash = fileHash,
                Status = DocumentStatus.Pending,
                Priority = DocumentPriority.Normal,
                Source = DocumentSource.WebUpload,
                UploadDate = DateTime.UtcNow,
                LastUpdated = DateTime.UtcNow,
                WorkflowStep = "Upload",
                IntegrationSource = "Manual Upload",
                FilePath = new FilePath(stagingFilePath)
            };

            // Save tracking record
            SaveDocumentTracking(documentTracking);

            // The success result carries the new document id, and its status is Pending in string
            // form.
            return new FileUploadResult
            {
                Success = true,
                FileInfo = new UploadedFileInfo
                {
                    DocumentId = documentId,
                    FileName = file.FileName,
                    FileSize = file.Length,
                    StagingPath = stagingFilePath,
                    Status = DocumentStatus.Pending.ToString()
                }
            };
        }
        catch (Exception ex)
        {
            // Any failure in the steps above becomes a per-file error message that includes the
            // file name.
            return new FileUploadResult
            {
                Success = false,
                ErrorMessage = $"Error processing {file.FileName}: {ex.Message}"
            };
        }
    }

    /// <summary>
    /// Builds the upload folder path without creating the folder.
    /// </summary>
    private string GetUserStagingDirectory()
    {
        // Use host-aware path resolution instead of hardcoded paths
        // This ensures proper directory resolution in Cloud and On-Prem environments
        var hostStaging = _host?.ClusterSettings?.StagingDirectory?.Path;
        // If the host, its cluster settings, the staging directory or its path is null, the
        // temporary path is used as the base.
        var stagingDir = hostStaging ?? TempFileManager.GetTempPath();
        
        // Create a subdirectory for Docspire uploads
        var uploadDir = Path.Combine(stagingDir, "Docspire", "Uploads");
        
        // CRITICAL: Don't manually create directories!
        // File save operations will handle directory creation properly
        // Cloud storage directories are virtual and managed by the storage proxy
        
        return uploadDir;
    }

    /// <summary>
    /// The extension is lowercased first, so the check ignores case. A name with no extension
    /// yields an empty string and is rejected.
    /// </summary>
    private bool IsValidFileType(string fileName)
    {
        string extension = Path.GetExtension(fileName).ToLowerInvariant();
        
        string[] validExtensions = 
        {
            ".png", ".jpg", ".jpeg",  // Images
            ".doc", ".docx",          // Word documents
            ".csv", ".xlsx",          // Spreadsheets
            ".pdf"                    // PDF documents
        };

        return validExtensions.Contains(extension);
    }

    /// <summary>
    /// Gives the short format label stored on the tracking record. Both .jpg and .jpeg map to JPG.
    /// </summary>
    private string GetFileType(string fileName)
    {
        string extension = Path.GetExtension(fileName).ToLowerInvariant();
        
        return extension switch
        {
            ".png" => "PNG",
            ".jpg" or ".jpeg" => "JPG",
            ".doc" => "DOC",
            ".docx" => "DOCX",
            ".csv" => "CSV",
            ".xlsx" => "XLSX",
            ".pdf" => "PDF",
            _ => "UNKNOWN"
        };
    }

    /// <summary>
    /// Gives the broader category. The same value is written to both the Documents row and the
    /// tracking row.
    /// </summary>
    private string GetDocumentType(string fileName)
    {
        string extension = Path.GetExtension(fileName).ToLowerInvariant();
        
        return extension switch
        {
            ".png" or ".jpg" or ".jpeg" => "Image",
            ".doc" or ".docx" => "Document",
            ".csv" or ".xlsx" => "Spreadsheet",
            ".pdf" => "PDF Document",
            _ => "Unknown"
        };
    }

    /// <summary>
    /// The N format writes the GUID as 32 hex digits with no hyphens, which keeps the staged file
    /// name free of separators.
    /// </summary>
    private string GenerateTrackingId()
    {
        return $"TRK_{Guid.NewGuid():N}";
    }

    /// <summary>
    /// Reads the whole upload through its own stream and returns 64 lowercase hex characters. The
    /// result is stored as FileHash on the tracking record.
    /// </summary>
    private async Task<string> CalculateFileHashAsync(IFormFile file)
    {
        using var stream = file.OpenReadStream();
        using var sha256 = SHA256.Create();
        byte[] hashBytes = await sha256.ComputeHashAsync(stream);
        return Convert.ToHexString(hashBytes).ToLowerInvariant();
    }

    /// <summary>
    /// The upload is first written to a local temporary file, and then CloudPath.UploadAsync places
    /// it at the staging path.
    /// </summary>
    private async Task SaveFileToStagingAsync(IFormFile file, string stagingFilePath)
    {
        // Save to temporary file first
        string tempFilePath = TempFileManager.GetTempFileName(Path.GetFileName(file.FileName));
        
        // The using block closes the file stream before the upload starts, so the temporary file
        // is fully written when CloudPath reads it.
        using (var stream = new FileStream(tempFilePath, FileMode.Create))
        {
            await file.CopyToAsync(stream);
        }

        // Upload to staging location using CloudPath
        await CloudPath.UploadAsync(tempFilePath, stagingFilePath, Selmerel.Core.FilePath.GetFileName(file.Name));
    }

    /// <summary>
    /// The returned id becomes DocumentId on both the tracking record and the upload result.
    /// </summary>
    private long SaveDocument(Documents document)
    {
        // Use DocumentsPersister with proper validation and null safety
        return _documentsPersister.SaveDocument(document);
    }

    /// <summary>
    /// Opens a host connection just for this save and disposes it afterwards. If _host is null, the
    /// connection is null and no tracking row is written.
    /// </summary>
    private void SaveDocumentTracking(DocumentTracking documentTracking)
    {
        // Use DocumentTrackingPersister with proper host connection
        using var connection = _host?.CreateAndOpenConnection(HostConnectionUsage.SharedLongDuration);
        if (connection != null)
        {
            _persister.Save(documentTracking, connection);
        }
    }

    /// <summary>
    /// On an exception, a fresh T is built with its parameterless constructor and only ErrorInfo
    /// and HttpCode are set, so Result keeps its default.
    /// </summary>
    private static async Task<T> ExecuteAsync<T>(Func<Task<T>> operation) where T : Response
    {
        try
        {
            return await operation();
        }
        catch (Exception ex)
        {
            var response = Activator.CreateInstance<T>();
            response.ErrorInfo = new ErrorInfo(ex);
            response.HttpCode = HttpResponseCode.GeneralServerError;
            return response;
        }
    }
} 

/// <summary>
/// Carries one file's outcome. FileInfo is set only on success and ErrorMessage only on failure,
/// which is why the caller reads each with the null-forgiving operator.
/// </summary>
public class FileUploadResult
{
    public bool Success { get; set; }
    public string? ErrorMessage { get; set; }
    public UploadedFileInfo? FileInfo { get; set; }
}
