/*
 * Changes project files from one extension to another and rewrites the paths in other project
 * documents that pointed at the old name. It works either on the selected file, or on every
 * matching file in the selected folder and its subfolders. Perform clears and activates the
 * Project pane of the output window, then dispatches on IsFolderCommand. Each candidate goes
 * through UpdateSingleFile, which adds it to one of two lists, updated or skipped, that are shared
 * for the run. ShowResults reports the counts and saves and refreshes the project when anything
 * was renamed. Four concrete commands fix the Pa-to-Agnt and Ptem-to-Prmpt pairs, each for a file
 * or a folder.
 */
using System.Windows.Media;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Versioning;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls;

internal abstract class ProjectExplorerCommandUpdateFileExtensionBase : ProjectExplorerCommandBase
{
    /// <summary>
    /// Set again at the start of each Perform. It may be null, and WriteToOutput then drops every
    /// message.
    /// </summary>
    private IOutputWindow _outputWindow;

    /// <summary>
    /// The extensions are given without a dot and are compared, ignoring case, with FileType member
    /// names. For example, "Pa" matches FileType.Pa.
    /// </summary>
    protected abstract string OldExtension { get; }
    protected abstract string NewExtension { get; }
    /// <summary>
    /// True sends Perform through the recursive PerformFolderUpdate. False handles only the
    /// selected file node.
    /// </summary>
    protected abstract bool IsFolderCommand { get; }

    protected override void Perform()
    {
        try
        {
            _outputWindow = IdeManager.Instance.OutputWindow;
            _outputWindow?.MakeActive(Localizable.Strings.Project);
            _outputWindow?.Clear(Localizable.Strings.Project);

            if (IsFolderCommand)
            {
                PerformFolderUpdate();
            }
            else
            {
                PerformFileUpdate();
            }
        }
        catch (Exception ex)
        {
            // This catch is reached only by errors that escape the per-file handlers. ShowResults
            // is then skipped, so the project is neither saved nor refreshed.
            InfoBoxWPF.ShowError(ex);
            WriteToOutput($"Error: {ex.Message}");
        }
    }

    private void PerformFileUpdate()
    {
        if (ProjectTree.SelectedNode is not FileNodeWPF fileNode)
        {
            WriteToOutput("No file selected.");
            return;
        }

        string filePath = fileNode.FilePath;
        FileType fileType = filePath.GetFileType();

        // The same extension check that the folder walk applies, so a file of the wrong type is
        // reported here and not counted as skipped.
        if (!IsCorrectOldExtension(fileType))
        {
            WriteToOutput($"Selected file is not a .{OldExtension} file.");
            return;
        }

        WriteToOutput($"Updating file extension from .{OldExtension} to .{NewExtension}...");

        var filesUpdated = new List<string>();
        var filesSkipped = new List<string>();

        // The lists are used even for one file, so that reporting and saving go through
        // ShowResults exactly as they do for a folder.
        UpdateSingleFile(filePath, filesUpdated, filesSkipped);
        ShowResults(filesUpdated, filesSkipped);
    }

    private void PerformFolderUpdate()
    {
        if (ProjectTree.SelectedNode is not FolderNodeWPF folderNode)
        {
            WriteToOutput("No folder selected.");
            return;
        }

        WriteToOutput($"Updating all .{OldExtension} files in folder to .{NewExtension}...");

        var filesUpdated = new List<string>();
        var filesSkipped = new List<string>();

        ProjectItemFolder folder = folderNode.ItemFolder;
        UpdateFilesInFolder(folder, filesUpdated, filesSkipped);
        ShowResults(filesUpdated, filesSkipped);
    }

    private void UpdateFilesInFolder(ProjectItemFolder folder, List<string> filesUpdated, List<string> filesSkipped)
    {
        // Walks the folder depth first. Files whose type does not match OldExtension are passed
        // over silently and never appear in the skipped list.
        foreach (object member in folder.Members)
        {
            if (member is ProjectItemFile file)
            {
                // The full path comes from the project, because UpdateSingleFile looks the item up
                // again by this path.
                string filePath = Controller.Project.GetPath(file);
                FileType fileType = filePath.GetFileType();

                if (IsCorrectOldExtension(fileType))
                {
                    UpdateSingleFile(filePath, filesUpdated, filesSkipped);
                }
            }
            else if (member is ProjectItemFolder subFolder)
            {
                UpdateFilesInFolder(subFolder, filesUpdated, filesSkipped);
            }
        }
    }

    private void UpdateSingleFile(string filePath, List<string> filesUpdated, List<string> filesSkipped)
    {
        try
        {
            string directory = FilePath.GetDirectoryName(filePath, true);
            // Only the extension changes. For dir\a.pa with NewExtension "Agnt", newFileName is
            // "a.Agnt" and the target path is dir\a.Agnt.
            string newFileName = FilePath.GetFileNameWithoutExtension(filePath) + "." + NewExtension;
            string newFilePath = FilePath.Combine(directory, newFileName);

            // Check if file already exists with new extension
            if (FilePath.FileExists(newFilePath))
            {
                // Stops here so that the existing file is not overwritten and two files do not end
                // up claiming the same name.
                WriteToOutput($"Skipped: {filePath} - Target file already exists");
                filesSkipped.Add(filePath);
                return;
            }

            // Find the ProjectItemFile corresponding to this path
            string oldPath = filePath; // Store original path before update
            ProjectItemFile projectItem = Controller.Project?.FindItem(filePath) as ProjectItemFile;

            // Also reached when there is no open project, because the null-conditional lookup then
            // yields null.
            if (projectItem == null)
            {
                WriteToOutput($"Skipped: {filePath} - File not found in project");
                filesSkipped.Add(filePath);
                return;
            }

            // Rename the file using the proper ProjectItem rename infra
            if (RenameFileWithExtensionChange(projectItem, newFileName, oldPath, newFilePath))
            {
                // References are rewritten only after a rename is accepted, and stored paths are
                // matched against the old full path.
                WriteToOutput($"Renamed: {filePath} -> {newFileName}");
                filesUpdated.Add(oldPath);

                // Update references in other project files
                UpdateReferencesInProject(oldPath, newFilePath);
            }
            else
            {
                WriteToOutput($"Skipped: {filePath} - Rename failed");
                filesSkipped.Add(filePath);
            }
        }
        catch (Exception ex)
        {
            // Any exception for this file is logged and the file is counted as skipped, so a
            // folder run goes on with the remaining files.
            WriteToOutput($"Error updating {filePath}: {ex.Message}");
            filesSkipped.Add(filePath);
        }
    }

    /// <summary>
    /// Changes only the project item's Name and leaves the rest to the handlers of
    /// RaiseItemRenamed. Returns false, after restoring the old name and rebuilding the hash, when
    /// those handlers reject the rename. Also returns false when an exception is caught, and in
    /// that case the name is not restored.
    /// </summary>
    private bool RenameFileWithExtensionChange(ProjectItemFile projectItem, string newFileName, string oldPath, string newPath)
    {
        try
        {
            // Store the old name for rollback purposes
            string oldName = projectItem.Name;

            // Directly update the ProjectItem's Name property (this changes what's in the project/XML)
            projectItem.Name = newFileName;

            // Rebuild the parent's name hash to reflect the change
            projectItem.Parent?.Members.RebuildNameHash();

            // Raise item renamed event for other plugins/handlers
            bool renameAllowed = Controller.RaiseItemRenamed(projectItem, projectItem.Parent, oldName);

            if (!renameAllowed)
            {
                // Rollback on failure
                projectItem.Name = oldName;
                // The hash is rebuilt after the name is restored so that lookups by name find the
                // old name again.
                projectItem.Parent?.Members.RebuildNameHash();
                return false;
            }

            return true;
        }
        catch (Exception ex)
        {
            WriteToOutput($"  Error during rename: {ex.Message}");
            return false;
        }
    }

    /// <summary>
    /// Loads every project file of a flow type and rewrites each stored path equal to oldPath, then
    /// saves the changed documents. A failure in one document is logged as a warning and the scan
    /// continues with the next.
    /// </summary>
    private void UpdateReferencesInProject(string oldPath, string newPath)
    {
        try
        {
            WriteToOutput($"  Updating references from {FilePath.GetFileName(oldPath)} to {FilePath.GetFileName(newPath)}...");

            // Get all files in project that could reference this file
            var allProjectFilePaths = Controller.Project.GetFilePaths();
            // The same IsFlowFile test filters here, so LoadDocument always takes its FlowDocument
            // branch when called from this method.
            var referencingFiles = allProjectFilePaths
                .Where(IsFlowFile)
                .ToList();

            int totalUpdated = 0;

            foreach (string flowFilePath in referencingFiles)
            {
                try
                {
                    IHasFilePaths document = LoadDocument(flowFilePath);

                    // Find and update references
                    List<FilePath> referencesToUpdate = document.FilePaths
                        .Where(fp => FilePath.AreFilePathsEqual(fp.UncPath, oldPath))
                        .ToList();

                    // Documents with no matching reference are left unsaved.
                    if (referencesToUpdate.Any())
                    {
                        foreach (FilePath filePath in referencesToUpdate)
                        {
                            filePath.SetPath(newPath, true);
                            totalUpdated++;
                        }

                        // Save the document without raising events (to avoid infinite loops)
                        (document as ObservedDocument)?.Save(flowFilePath);
                        WriteToOutput($"    Updated {referencesToUpdate.Count} reference(s) in {FilePath.GetFileName(flowFilePath)}");
                    }
                }
                catch (Exception ex)
                {
                    // Log warning but continue with other files
                    WriteToOutput($"    Warning: Could not update references in {flowFilePath}: {ex.Message}");
                }
            }

            // totalUpdated sums the references over all documents. For example, two in one file
            // and one in another report 3.
            if (totalUpdated > 0)
            {
                WriteToOutput($"  Total references updated: {totalUpdated}");
            }
            else
            {
                WriteToOutput("  No references found to update");
            }
        }
        catch (Exception ex)
        {
            WriteToOutput($"  Error updating references: {ex.Message}");
        }
    }

    private IHasFilePaths LoadDocument(string filePath)
    {
        if (IsFlowFile(filePath))
        {
            return FlowDocument.Load(filePath);
        }

        // Only reached for paths that IsFlowFile rejects.
        return UdDocument.Load(filePath, null);
    }

    private bool IsFlowFile(string filePath)
    {
        FileType fileType = filePath.GetFileType();
        // Mdl, Xml and Rmd are among the types treated as able to hold references to other files.
        return fileType is FileType.Dfx or FileType.Efx or FileType.Ebr or FileType.Xml or FileType.Pcf or FileType.Mdl or FileType.Sfx or FileType.Wfx or FileType.Rmd;
    }

    private bool IsCorrectOldExtension(FileType fileType)
    {
        // Compares the enum member's name, so OldExtension must be spelled like a FileType member.
        // Case is ignored.
        return string.Equals(fileType.ToString(), OldExtension, StringComparison.OrdinalIgnoreCase);
    }

    private void ShowResults(List<string> filesUpdated, List<string> filesSkipped)
    {
        WriteToOutput("");
        WriteToOutput("=====================================");
        WriteToOutput($"Update completed: {filesUpdated.Count} file(s) updated, {filesSkipped.Count} file(s) skipped");

        if (filesSkipped.Any())
        {
            WriteToOutput("");
            WriteToOutput("Skipped files:");
            foreach (string file in filesSkipped)
            {
                WriteToOutput($"  - {FilePath.GetFileName(file)}");
            }
        }

        WriteToOutput("=====================================");

        // Save the project to persist the filename changes
        if (filesUpdated.Any())
        {
            // Nothing is saved or refreshed when every file was skipped. The project is refreshed
            // only after the silent save.
            Controller.SaveProjectSilently();
            Controller.RefreshProject(true);
        }
    }

    private void WriteToOutput(string message)
    {
        _outputWindow?.Add(Localizable.Strings.Project, message);
    }
}

internal class ProjectExplorerCommandUpdatePaFileExtension : ProjectExplorerCommandUpdateFileExtensionBase
{
    public ProjectExplorerCommandUpdatePaFileExtension()
    {
        Descriptor = new LocalizableCommand
        {
            MenuItemText = "Update Extension to .agnt",
            TooltipText = "Updates the file extension from .pa to .agnt and updates all references in the project"
        };

        ImageSource image = IconManager.GetImage(Localizable.Images.Rename16);
        MenuImage = image;
        ToolbarImage = image;
    }

    /// <summary>
    /// Matches FileType.Pa through the name comparison in IsCorrectOldExtension.
    /// </summary>
    protected override string OldExtension => "Pa";
    protected override string NewExtension => "Agnt";
    protected override bool IsFolderCommand => false;

    public override bool PopupEnabled
    {
        get
        {
            if (!base.PopupEnabled) return false;

            // The entry appears only for a selected file node of type Pa, which is the same check
            // that PerformFileUpdate repeats.
            if (ProjectTree?.SelectedNode is not FileNodeWPF fileNode) return false;

            return fileNode.FilePath.GetFileType() == FileType.Pa;
        }
    }
}

internal class ProjectExplorerCommandUpdatePtemFileExtension : ProjectExplorerCommandUpdateFileExtensionBase
{
    public ProjectExplorerCommandUpdatePtemFileExtension()
    {
        Descriptor = new LocalizableCommand
        {
            MenuItemText = "Update Extension to .prmpt",
            TooltipText = "Updates the file extension from .ptem to .prmpt and updates all references in the project"
        };

        ImageSource image = IconManager.GetImage(Localizable.Images.Rename16);
        MenuImage = image;
        ToolbarImage = image;
    }

    protected override string OldExtension => "Ptem";
    protected override string NewExtension => "Prmpt";
    protected override bool IsFolderCommand => false;

    public override bool PopupEnabled
    {
        get
        {
            if (!base.PopupEnabled) return false;

            // The entry appears only for a selected file node of type Ptem.
            if (ProjectTree?.SelectedNode is not FileNodeWPF fileNode) return false;

            return fileNode.FilePath.GetFileType() == FileType.Ptem;
        }
    }
}

internal class ProjectExplorerCommandUpdatePaFolderFilesExtension : ProjectExplorerCommandUpdateFileExtensionBase
{
    public ProjectExplorerCommandUpdatePaFolderFilesExtension()
    {
        Descriptor = new LocalizableCommand
        {
            MenuItemText = "Update .pa Files to .agnt",
            TooltipText = "Updates all .pa file extensions to .agnt in this folder and subfolders, and updates all references in the project"
        };

        ImageSource image = IconManager.GetImage(Localizable.Images.Rename16);
        MenuImage = image;
        ToolbarImage = image;
    }

    protected override string OldExtension => "Pa";
    protected override string NewExtension => "Agnt";
    protected override bool IsFolderCommand => true;

    public override bool PopupEnabled
    {
        get
        {
            if (!base.PopupEnabled) return false;
            // Offered for any folder node, even one with no .pa files. Such a run reports 0
            // updated and 0 skipped and saves nothing.
            return ProjectTree?.SelectedNode is FolderNodeWPF;
        }
    }
}

internal class ProjectExplorerCommandUpdatePtemFolderFilesExtension : ProjectExplorerCommandUpdateFileExtensionBase
{
    public ProjectExplorerCommandUpdatePtemFolderFilesExtension()
    {
        Descriptor = new LocalizableCommand
        {
            MenuItemText = "Update .ptem Files to .prmpt",
            TooltipText = "Updates all .ptem file extensions to .prmpt in this folder and subfolders, and updates all references in the project"
        };

        ImageSource image = IconManager.GetImage(Localizable.Images.Rename16);
        MenuImage = image;
        ToolbarImage = image;
    }

    protected override string OldExtension => "Ptem";
    protected override string NewExtension => "Prmpt";
    protected override bool IsFolderCommand => true;

    public override bool PopupEnabled
    {
        get
        {
            if (!base.PopupEnabled) return false;
            // Offered for any folder node. Files that are not .ptem inside it are passed over
            // without being reported.
            return ProjectTree?.SelectedNode is FolderNodeWPF;
        }
    }
}
