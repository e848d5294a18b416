/*
 * Refreshes the cached file info and properties of a project item file. Non-shared file types only
 * lose their template and action name properties. For dataprep, report-mining and flow files, the
 * info is rebuilt from the file system unless the file is unchanged since the last scan.
 * AssignProperties then derives properties from the file type, loading flow files to read their
 * first action. Any exception during the refresh is stored as ErrorInfo on the file's info, and a
 * placeholder info is created when there is none.
 */
using Selmerel.Core;
using Selmerel.Core.Files;
using Selmerel.Versioning;
namespace Selmerel.Transfer;

public static class ProjectItemFileExtensionMethods
{
    public static void UpdateSharedItemInfo(this ProjectItemFile file, IProjectContext archive, FSItem fileInfo = null)
    {
        var path = Selmerel.Versioning.Project.Current.GetPath(file);

        // Only called after fileInfo has been assigned; it compares the path case-insensitively,
        // plus write time and length.
        bool IsFileUnchanged()
        {
            return file.FileInfo?.Exists is true 
                   && JaldaLinContext.Comparers.CaseInsensitiveComparer.Compare(file.FileInfo.Path, path) == 0
                   && file.FileInfo.LastWriteTime == fileInfo.LastWriteTime
                   && file.FileInfo.Length == fileInfo.Length;
        }

        try
        {
            var fileType = path.GetFileType();
            var properties = file.FileInfo?.Properties;

            // When the stored version differs, properties is set to null so the removals below are
            // skipped.
            if (file.FileInfo?.IsVersionDifferent is true)
                properties = null;

            if (!IsSharedSource(fileType))
            {
                properties?.RemoveIfExists("FlowTemplateName");
                properties?.RemoveIfExists("SharedActionName");

                return;
            }

            // Local paths are always re-read from disk, ignoring any passed fileInfo. Cloud paths
            // use the passed item, or a stub with only name and existence set.
            if (!path.IsCloudPath())
            {
                fileInfo = new FSItem(new FileInfo(path));
            }
            else if (fileInfo == null)
            {
                fileInfo = new FSItem() { FullName = path, Exists = path.FileExists() };
            }

            // A missing file gets a bare info carrying only existence, type and path.
            if (!fileInfo.Exists)
            {
                file.FileInfo = new()
                {
                    Exists  = fileInfo.Exists,
                    FileType = fileType,
                    Path    = path,
                };

                return;
            }

            // Skips the rebuild when the version matches, the path (ignoring case), write time and
            // length all match, and properties were already assigned.
            if (file.FileInfo?.IsVersionDifferent is false
                && IsFileUnchanged()
                && file.FileInfo.Properties.Count > 0)
            {
                return;
            }

            if (file.FileInfo is not null) 
                file.FileInfo.Version = Selmerel.Versioning.Project.CurrentVerion;

            file.FileInfo = new ProjectItemFileInfo
            {
                Exists = fileInfo.Exists,
                LastWriteTime = fileInfo.LastWriteTime,
                FileType = fileType,
                Path = path,
                Length = fileInfo.Length,
                Version = Selmerel.Versioning.Project.CurrentVerion
            };

            AssignProperties(file, archive);
        }
        catch (Exception e)
        {
            (file.FileInfo ??= new ProjectItemFileInfo(false, 0, default)).ErrorInfo = new ErrorInfo(e);
        }
    }

    static void AssignProperties(ProjectItemFile file, IProjectContext archive)
    {
        var properties = file.FileInfo.Properties;

        switch (file.FileInfo.FileType)
        {
            case FileType.Dp:
                file.FileInfo.Properties.SetValue("FlowTemplateName", "Dataprep");
                break;

            case FileType.Rmd:
                properties.SetValue("FlowTemplateName", "ReportMining");
                break;

            case FileType.AllFlow:
                FlowDocumentItemAction sharedAction = null;
                try
                {
                    var document  = file.FileInfo.LoadFlowDocument(archive);
                    sharedAction = file.FileInfo.GetACtion(document, archive);
                }
                catch (Exception e)
                {
                    file.FileInfo.ErrorInfo = new ErrorInfo(e);
                }

                // A load failure leaves sharedAction null, so no properties are written and only
                // ErrorInfo is set.
                if (sharedAction is not null)
                {
                    file.FileInfo.Properties.SetValue("FlowTemplateName", sharedAction.ActionTemplateName);
                    file.FileInfo.Properties.SetValue("SharedActionName", sharedAction.Name);

                    var path = sharedAction.IsSharedItem ? sharedAction.SharedItemPath.UncPath : null;
                    if (path is not null)
                        file.FileInfo.Properties.SetValue("SharedActionFilePath", path);

                    file.FileInfo.Properties.SetValue("IsDetached", sharedAction.IsDetached ? "1" : "0");
                }

                break;
        }
    }

    static bool IsSharedSource(FileType fileType)
    {
        return fileType   is FileType.Dp 
                          or FileType.Rmd 
                          or FileType.AllFlow;
    }
}
