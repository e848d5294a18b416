/*
 * Plain request shapes for file write, copy, move and search operations. Paths default to empty
 * strings, copy overwrites unless told otherwise, and search stays in the top directory unless
 * told otherwise.
 */
namespace Selmerel.DataTransfer;

public class FileWriteRequest
{
    public string FilePath { get; set; } = string.Empty;
    public string? Content { get; set; }
}

public class FileCopyRequest
{
    public string SourcePath { get; set; } = string.Empty;
    public string DestinationPath { get; set; } = string.Empty;
    public bool Overwrite { get; set; } = true;
}

public class FileMoveRequest
{
    public string SourcePath { get; set; } = string.Empty;
    public string DestinationPath { get; set; } = string.Empty;
}

public class FileSearchRequest
{
    public string DirectoryPath { get; set; } = string.Empty;
    public string SearchPattern { get; set; } = string.Empty;
    public bool SearchSubdirectories { get; set; }
}
