/*
 * Makes the letter case of project item names, and of file paths stored in flow documents, match
 * the files and folders that actually exist on disk. The constructor takes a snapshot of every
 * entry under the project root. The inherited Visit walk then calls the overrides for folders,
 * files and document path entries, and each one passes its path through FixFilePath. Fix wraps the
 * walk, saves the project afterwards and reports summary counts whether or not the walk succeeded.
 */
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Selmerel.Transfer;

internal class ProjectFileCaseFixer : ProjectVisitor
{
    /// <summary>
    /// Case-insensitive cache that FixFilePath checks first. A hit counts as modified when it
    /// differs from the requested path in case only.
    /// </summary>
    private readonly ConcurrentDictionary<string, string> CorrectFilePaths = new(
        StringComparer.CurrentCultureIgnoreCase
    );

    /// <summary>
    /// Maps each full path on disk to its entry, looked up case-insensitively. DistinctBy stops
    /// ToDictionary from throwing when two entries differ only in case; the first one enumerated is
    /// kept.
    /// </summary>
    private readonly Dictionary<string, FileSystemInfo> FileSystemItems;

    private int ProjectNodesModifiedCount;

    public ProjectFileCaseFixer(Selmerel.Versioning.Project project) : base(project)
    {
        string projectRootFolder = Project.GetPath(Project.TopFolder);
        string physicalPath = FilePath.GetPhysicalPath(projectRootFolder, JaldaLinContext.GLobalFileContext);
        DirectoryInfo directoryInfo = new(physicalPath);
        FileSystemItems = directoryInfo
            .GetFileSystemInfos("*.*", SearchOption.AllDirectories)
            .DistinctBy(item => item.FullName, StringComparer.CurrentCultureIgnoreCase)
            .ToDictionary(item => item.FullName, item => item, StringComparer.CurrentCultureIgnoreCase);
    }

    public void Fix()
    {
        try
        {
            Project.FireNotificationEvent(
                string.Format(Strings.StartingProjectFilePathRepairForLinuxForProject_P01, Project.Name));
            Visit();

            // The project is saved only when the walk finishes without throwing.
            Project.Save();
        }
        catch (Exception ex)
        {
            string msg = string.Format(Messages.ThereWasAnErrorDuringFilePathRepair_P01.Text, ex.Message);

            Project.FireNotificationEvent(msg);
            // The failure is reported, then rethrown wrapped, with the original exception kept as
            // the inner one.
            throw new TransferException(msg, ex);
        }
        finally
        {
            // Runs on success and failure alike, so the counts show the progress made before any
            // error.
            FireNotificationEvent(
                string.Format(Strings.FilePathRepairForLinuxForProject_P0Completed1, Project.Name));
            FireNotificationEvent(string.Format("{0} documents could not be loaded due to errors.", ErrorCount));
            FireNotificationEvent(string.Format("{0} document were modified.", FilesModifiedCount));
            FireNotificationEvent(string.Format("{0} project nodes were modified.", ProjectNodesModifiedCount));
        }
    }

    protected override void FireNotificationEvent(string message)
    {
        Project.FireNotificationEvent(message);
    }

    protected override void ProjectItemFolder(Versioning.ProjectItemFolder folder)
    {
        FixProjectItemPath(folder);
    }

    private void FixProjectItemPath(Versioning.ProjectItem item)
    {
        var path = Project.GetPath(item);
        var (correctPath, isModified) = FixFilePath(path);

        if (!isModified)
            return;

        // Only the last segment of the corrected path becomes the node name. For example,
        // /p/Flows/Report.txt gives Report.txt.
        var fileName = FilePath.GetFileName(correctPath);
        ProjectNodesModifiedCount++;
        item.Name = fileName;
    }

    private (string filePath, bool wasModified) FixFilePath(string currentPath)
    {
        if (CorrectFilePaths.TryGetValue(currentPath, out var correctPath))
        {
            var modified = StringComparer.CurrentCulture.Compare(currentPath, correctPath) != 0;
            if (modified)
            {
                Project.FireNotificationEvent(
                    string.Format(Strings.fileNameP0WasModified_OldNameP11, correctPath, currentPath));
            }

            return (correctPath, modified);
        }

        string filePath;
        // A case-insensitive match from the snapshot is preferred. Paths not in the snapshot are
        // resolved through FilePath.GetPhysicalPath.
        if (FileSystemItems.TryGetValue(currentPath, out var path))
        {
            filePath = path.FullName;
        }
        else
        {
            filePath = FilePath.GetPhysicalPath(currentPath, JaldaLinContext.GLobalFileContext);
        }

        // A path that cannot be resolved is left unchanged and reported as not modified.
        if (string.IsNullOrWhiteSpace(filePath))
            return (currentPath, false);

        var fileName = FilePath.GetFileName(filePath);
        var oldName = FilePath.GetFileName(currentPath);
        if (StringComparer.CurrentCulture.Compare(oldName, fileName) != 0)
        {
            Project.FireNotificationEvent(
                string.Format(Strings.fileNameP0WasModified_OldNameP1, filePath, currentPath));

            // Records the corrected name, keyed by the name alone, in the cache checked at the
            // top.
            CorrectFilePaths.TryAdd(fileName, fileName);
            return (filePath, true);
        }

        return (currentPath, false);
    }

    protected override void ProjectItemFile(Versioning.ProjectItemFile projectItem)
    {
        FixProjectItemPath(projectItem);
    }

    protected override bool File(FlowDocument document, FlowDocumentItemAction action, FilePath path)
    {
        var (correctPath, isModified) = FixFilePath(path.Path);

        if (!isModified)
            return false;

        // Rewrites the path held by the document. Returning true signals that the document
        // changed.
        path.SetPath(correctPath, true);

        return true;
    }

    protected override void DocumentModified(FlowDocument document, string filePath)
    {
        // Saves the document to filePath and counts it for the summary in Fix.
        document.Save(filePath);
        FireNotificationEvent(string.Format(Strings.DocumentP0WasModified1, filePath));
        FilesModifiedCount++;
    }
}
