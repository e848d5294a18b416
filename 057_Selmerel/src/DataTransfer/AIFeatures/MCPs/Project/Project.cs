/*
 * Defines request shapes for project file and folder operations. Each holds a required path or
 * name string that defaults to empty, plus an optional parent folder path, except for renames,
 * which carry a new name; null marks an absent optional path.
 */
namespace Selmerel.DataTransfer.AIFeatures.MCPs.Project;

public class ProjectFileRequest
{
    public string FilenameWithExtension { get; set; } = string.Empty;
    public string? FolderPath { get; set; }
}

public class FolderRequest
{
    public string FolderName { get; set; } = string.Empty;
    public string? ParentFolderPath { get; set; }
}

public class ExistingFolderRequest
{
    public string FolderPath { get; set; } = string.Empty;
    public string? ParentFolderPath { get; set; }
}

public class ExistingFileRequest
{
    public string FilePath { get; set; } = string.Empty;
    public string? ParentFolderPath { get; set; }
}

public class RenameRequest
{
    public string ItemPath { get; set; } = string.Empty;
    public string NewName { get; set; } = string.Empty;
}
