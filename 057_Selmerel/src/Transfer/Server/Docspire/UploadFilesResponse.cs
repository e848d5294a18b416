/*
 * Shapes the upload reply: an overall flag, per-file details for saved files, error texts for the
 * others, and counts of each.
 */
namespace Selmerel.Transfer.Server.Docspire;

public class UploadFilesResponse
{
    public bool Success { get; set; }
    public string? ErrorMessage { get; set; }
    public List<UploadedFileInfo> UploadedFiles { get; set; } = new();
    public List<string> Errors { get; set; } = new();
    public int TotalFiles { get; set; }
    public int SuccessfulUploads { get; set; }
    public int FailedUploads { get; set; }
}

/// <summary>
/// Gives one staged file's new document id, size in bytes, staging path and status name.
/// </summary>
public class UploadedFileInfo
{
    public long DocumentId { get; set; }
    public string FileName { get; set; } = string.Empty;
    public long FileSize { get; set; }
    public string StagingPath { get; set; } = string.Empty;
    public string Status { get; set; } = string.Empty;
}
