/*
 * Creates a new data-prep document and registers it in the open project. The steps run in order:
 * require an open project, take the archive's folder, create a document whose name is free in that
 * folder, save it under a fresh temporary folder, stop if the target name is already taken, then
 * add the saved file to the project and open the path the project returns. Any failing step
 * returns early, and any exception becomes a toast.
 */
using Keys = System.Windows.Forms.Keys;
using Selmerel.Core;
using Selmerel.WindowsControls;
using Selmerel.TransferFlowUI.Atl;
using Selmerel.Localization;
using Selmerel.IDE;
using Selmerel.TransferControls;
using Selmerel.Versioning;

namespace Selmerel.QueryEditor;

public class DataprepCommandNew : AtlEditorCommandBase
{
    public DataprepCommandNew()
    {
        Name = "NewDataprep";
        Descriptor = Localizable.Commands.DataprepCommandNew;

        var dpImage = GetImage(Localizable.Images.DataPrep);
        ToolbarImage = dpImage;
        MenuImage = dpImage;

        ShortcutKeys.Add((AKeys)(Keys.Control | Keys.Shift | Keys.X));

        IsAsync = true;
    }

    public override bool Enabled => true;

    protected override async Task PerformAsync()
    {
        try
        {
            if (!IsProjectOpen())
            {
                return;
            }
            
            var archiveDirectory = GetArchiveDirectory();
            if (archiveDirectory is null)
            {
                return;
            }

            var dataprepDocumentWindow = CreateDocumentWindow(archiveDirectory);
            if (dataprepDocumentWindow is null)
            {
                return;
            }

            // Target path is the archive folder joined with the document's display text, e.g.
            // archive folder D:\Work\Demo and text Dataprep1 give D:\Work\Demo\Dataprep1.
            var filePathAccordingToProject = GetFilePathAccordingProject(archiveDirectory, dataprepDocumentWindow);

            if (CheckIfFilePathExistsInDirectory(archiveDirectory, dataprepDocumentWindow, filePathAccordingToProject))
            {
                return;
            }
            
            // FilePath now points at the temporary copy, so its folder is the GUID folder under
            // the temp directory.
            var documentPath = dataprepDocumentWindow.FilePath;
            var documentPathDirectory = System.IO.Path.GetDirectoryName(documentPath);
            if (documentPathDirectory is null)
            {
                return;
            }

            var filePath = AddToProject(documentPath, documentPathDirectory, archiveDirectory);
            
            await IdeManager.Instance.CreateFileDocumentAndOpenAsync(filePath);
        }
        catch (Exception ex)
        {
            ToastNotification.ShowError(ex);
        }
    }

    /// <summary>
    /// Returns true to make the caller stop: either another file already holds the target name, in
    /// which case the temporary copy is deleted and the user is told, or the check itself threw.
    /// </summary>
    private bool CheckIfFilePathExistsInDirectory(string archiveDirectory, DocumentWindowDataprepWPF dataprepDocumentWindow, string filePathAccordingToProject)
    {
        try
        {
            if (dataprepDocumentWindow.FilePath != filePathAccordingToProject && System.IO.File.Exists(filePathAccordingToProject))
            {
                FilePath.DeleteFile(dataprepDocumentWindow.FilePath);
                InfoBoxWPF.ShowError(string.Format(Localizable.Messages.FileP0AlreadyExistsInFolderP1.Text, dataprepDocumentWindow.Text, archiveDirectory));
                return true;
            }

            return false;
        }
        catch (Exception ex)
        {
            ToastNotification.ShowError(ex);
            return true;
        }
    }

    private string GetFilePathAccordingProject(string archiveDirectory, DocumentWindowDataprepWPF dataprepDocumentWindow)
    {
        return System.IO.Path.Combine(archiveDirectory, dataprepDocumentWindow.Text);
    }

    /// <summary>
    /// Saves the new document under TempDirectory\&lt;new GUID&gt;\&lt;name&gt;, so each attempt
    /// gets its own folder; returns null if no document was created or Save reports false.
    /// </summary>
    private DocumentWindowDataprepWPF? CreateDocumentWindow(string archiveDirectory)
    {
        var dataprepDocumentWindowWithUniqueFile = CreateDocumentWithUniqueFile(archiveDirectory, nameof(DocumentWindowDataprepWPF));
        var dataprepDocumentWindow = dataprepDocumentWindowWithUniqueFile is DocumentWindowDataprepWPF dataprepDocumentWindowTemp ? dataprepDocumentWindowTemp : null;

        if (dataprepDocumentWindow is null)
        {
            return null;
        }

        var tempDirectory = FilePath.Combine(TempFileManager.TempDirectory, Guid.NewGuid().ToString(), dataprepDocumentWindow.FilePath!);
        
        dataprepDocumentWindow.FilePath = tempDirectory;
        
        if (dataprepDocumentWindow.Save() == false)
        {
            return null;
        }

        return dataprepDocumentWindowWithUniqueFile;
    }

    /// <summary>
    /// Keeps requesting new documents while a file with the proposed name exists in the archive
    /// folder. Before each retry it deletes the file at the document's own relative FilePath; a
    /// throwing delete or a failed creation ends the search with null.
    /// </summary>
    private DocumentWindowDataprepWPF? CreateDocumentWithUniqueFile(string archiveDirectory, string documentType)
    {
        var dataprepDocumentWindowTemp = CreateDocument(documentType);

        if (dataprepDocumentWindowTemp is null)
        {
            return null;
        }
        
        while (System.IO.File.Exists(System.IO.Path.Combine(archiveDirectory, dataprepDocumentWindowTemp.FilePath)))
        {
            if (!TryDeleteFile(dataprepDocumentWindowTemp.FilePath))
            {
                return null;
            }
            
            dataprepDocumentWindowTemp = CreateDocument(documentType);

            if (dataprepDocumentWindowTemp is null)
            {
                return null;
            }
        }

        return dataprepDocumentWindowTemp;
    }
    
    /// <summary>
    /// Turns any exception from File.Delete into false so the retry loop can stop instead of
    /// throwing.
    /// </summary>
    private bool TryDeleteFile(string filePath)
    {
        try
        {
            System.IO.File.Delete(filePath);
            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }

    private DocumentWindowDataprepWPF? CreateDocument(string documentType)
    {
        var dataprepDocumentWindow = IdeManager.Instance.CreateNewFileDocument(documentType) is DocumentWindowDataprepWPF dataprepDocumentWindowTemp ? dataprepDocumentWindowTemp : null;

        if (dataprepDocumentWindow is null)
        {
            return null;
        }
        
        // FilePath starts as the bare display name, which the uniqueness check then joins to the
        // archive folder.
        dataprepDocumentWindow.FilePath = dataprepDocumentWindow.Text;

        return dataprepDocumentWindow;
    }

    /// <summary>
    /// A missing controller or a null current project path both count as no project; the user is
    /// told before false is returned.
    /// </summary>
    private static bool IsProjectOpen()
    {
        var isProjectOpen = JaldaLinContext.ProjectController?.CurrentProjectPath is not null;

        if (!isProjectOpen)
        {
            InfoBoxWPF.ShowError(Localizable.Messages.MakeSureProjectIsOpenAndDpIsPartOfProject.Text);
        }

        return isProjectOpen;
    }

    private static string GetArchiveFullPath()
    {
        return JaldaLinContext.ProjectController.GetArchive().Path;
    }

    private static ProjectItemFolder? FindProjectItemFolder(string filePath)
    {
        return Project.Current.FindItem(filePath) as ProjectItemFolder;
    }

    /// <summary>
    /// Folder holding the archive file; Path.GetDirectoryName yields null for a root path, which
    /// the caller treats as a reason to stop.
    /// </summary>
    private static string? GetArchiveDirectory()
    {
        return System.IO.Path.GetDirectoryName(GetArchiveFullPath());
    }

    /// <summary>
    /// Chooses the project folder by comparing the document's folder with the archive folder. An
    /// exact, case-sensitive match goes to the root. A folder whose text does not contain the
    /// archive folder, such as the temporary GUID folder, also goes to the root and the source file
    /// is deleted afterwards. Otherwise the matching project folder is used, falling back to the
    /// root when none is found.
    /// </summary>
    private static string AddToProject(string documentFilePath, string documentDirectory, string archiveDirectory)
    {
        if (documentDirectory.Equals(archiveDirectory))
        {
            return AddToProjectRootDirectory(documentFilePath);
        }
        
        if (!documentDirectory.Contains(archiveDirectory))
        {
            return AddToProjectRootDirectoryAndDeleteTempFile(documentFilePath);
        }

        return AddToProjectSubDirectory(documentDirectory, documentFilePath);
    }

    /// <summary>
    /// Returns the path of the first project file produced by the add, or null when AddExisting
    /// returns null or an empty result.
    /// </summary>
    private static string? AddDocumentToProjectFolder(ProjectItemFolder folder, string documentFilePath)
    {
        var files = new[] { documentFilePath };
        var addFilesResults = ProjectController.Instance.AddExisting(folder, files);
        
        return addFilesResults?.Cast<ProjectItemFile>().FirstOrDefault()?.FileInfo.Path;
    }

    private static string? AddToProjectRootDirectory(string documentFilePath)
    {
        return AddDocumentToProjectFolder(FindProjectItemFolder(GetArchiveFullPath()), documentFilePath);
    }

    private static string? AddToProjectSubDirectory(string directoryToFind, string documentFilePath)
    {
        var projectFolder = FindProjectItemFolder(directoryToFind);
        
        return projectFolder is not null ? AddDocumentToProjectFolder(projectFolder, documentFilePath) : AddToProjectRootDirectory(documentFilePath);
    }

    /// <summary>
    /// The source file is deleted only after AddExisting has been called with it.
    /// </summary>
    private static string? AddToProjectRootDirectoryAndDeleteTempFile(string documentFilePath)
    {
        var result = AddToProjectRootDirectory(documentFilePath);
        FilePath.DeleteFile(documentFilePath);   
        return result;
    }
}
