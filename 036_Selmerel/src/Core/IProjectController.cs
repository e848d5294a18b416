using Selmerel.DataContracts;
using Selmerel.DataContracts.Rest_Api;

namespace Selmerel.Core;

public interface IProjectController
{
    string CurrentProjectPath { get; set; }

    /// <summary>
    /// A null parentPath is the declared default.
    /// </summary>
    void AddFolder(string folderName, string parentPath = null, bool refreshBrowser = true);
    string AddSharedFolder(string folderName, bool refreshBrowser = true);

    /// <summary>
    /// With replaceIfExists false, the default, an existing file is not replaced; refresh and
    /// reload default to true.
    /// </summary>
    void AddFile(string filePathOnFileSystem, string parentFolder, bool replaceIfExists = false,
        string folderPath = "", bool refreshBrowser = true, bool reloadProject = true);

    void AddFileConnectionInfo(string key, FtpConnectInfo info);
    void SaveFileToProject(object file, string subDirectoryName, FileType fileType);

    bool FolderExists(string folderPath);
    bool FolderExistsWithPrefix(string prefix);
    bool FileExists(string filePath);
    void DeleteFile(string filePath);

    string GetFileLocation(string projectFilePath);
    string GetFolderLocation(string projectFolderPath);
    /// <summary>
    /// The separator defaults to empty and sits between the name and any uniqueness suffix.
    /// </summary>
    string GetUniqueFileName(string folderName, string fileName, string fileExtension, string separator = "");

    Task<List<SharedResourceFilePath>> GetAllSharedDbConnectionsAsync();

    List<SharedResourceFilePath> GetAllSharedActionsWithSource();

    List<SharedResourceFilePath> GetAllSharedTemplates();

    void AddSharedAction(SharedConnectionOptions options);
    IEnumerable<SharedResourceFilePath> FindFilesForExtension(string extension);
    string GetPhysicalPath(string relativePath);
    string GetRelativePath(string physicalPath);

    void OpenFile(string filePathOnFileSystem);

    /// <summary>
    /// Returns a bool so callers can tell whether the project was closed.
    /// </summary>
    bool CloseProject(bool closeProjectFiles);

    bool ProjectObserversAutoSaveEnabled { get; set; }
    /// <summary>
    /// Returns a string; overwrite defaults to false.
    /// </summary>
    string AddUpdateRestApiSharedConnection(RestApiConnectInfo apiConnectInfo, RestApiSet apiSet = null, bool overwrite = false);
    void AddUpdateRestApi(RestApiSet apiSet, bool isAddRequest = false);
    void AddNewRestApi(RestApiSet apiSet, bool isAddRequest = false);
    /// <summary>
    /// The wizard is shown by default; use the WithoutWizard variant for non-interactive callers.
    /// </summary>
    string AddNewSharedSource(IGenerateSharedAction source, bool showWizard = true, bool checkExisting = false, bool refreshBrowser = true);
    string AddNewSharedSourceWithoutWizard(IGenerateSharedAction source);
    List<SharedResourceFilePath> GetAllSharedApiConnections();
    List<SharedResourceFilePath> GetAllSharedLlmConnections();
    List<SharedResourceFilePath> GetAllSharedEndPointConnections();
    RestApiConnectInfo GetApiSharedConnection(string apiSharedConnectionName);
    ILLMConnection GetLLMSharedConnection(string llmSharedConnectionName);
    RestEndpointConnectInfo GetEndpointConnection(string connectionName);

    /// <summary>
    /// Loads the given file in the project browser and loads its associated project file
    /// </summary>
    /// <param name="projectFilePath">Path of the project to open</param>
    /// <param name="fileContext">Name of the file present in the project</param>
    /// <param name="refresh">Whether to refresh the project</param>
    /// <param name="showError">Whether to show an error message prompt if exception is thrown</param>
    void OpenProject(string projectFilePath, IFileContext fileContext, bool refresh = true, bool showError = true);

    /// <summary>
    /// Loads the given file in the project browser and loads its associated project file
    /// </summary>
    /// <param name="projectFilePath">Path of the project to open</param>
    /// <param name="fileContext">Name of the file present in the project</param>
    /// <param name="refresh">Whether to refresh the project</param>
    /// <param name="showError">Whether to show an error message prompt if exception is thrown</param>
    Task OpenProjectAsync(string projectFilePath, IFileContext fileContext, bool refresh = true, bool showError = true);
    string SaveTestFlow(object flow, string subDirectoryName = null);

    IArchive GetArchive();

    List<string> GetRestDepConfigFolderNames();

    /// <summary>
    /// Two overloads: one picks location and name from the file type, the other from explicit
    /// parts.
    /// </summary>
    string GetUniqueFilePathInProject(FileType fileType);
    string GetUniqueFilePathInProject(string folderName, string fileNamePrefix, string fileExtension, string separator = "");

    /// <summary>
    /// Removes any files from the project if they exist
    /// </summary>
    /// <param name="plotPaths">Files to remove from project</param>
    void RemoveFromProject(IEnumerable<string> plotPaths);
    string SaveCrudFlow(CrudGeneratedFlowInfo info);
    void FileModified(string filePath);
    Task<string> AddAndOpenFileToProjectAsync(string filePath, string folder);
    void SaveProjectSilently();
    void ExcludeFromProject(string fullPath);
    bool IsFileAtProjectRoot(string filePath);

    /// <summary>
    /// Returns true while the project is under initialization or loading 
    /// </summary>
    bool ProjectLoading { get; }

    void AddExistingDirectory(string containerPath, string existingFolderName, bool save = true);

    /// <summary>
    /// Creates a new Integration project with given path.
    /// </summary>
    /// <param name="filePath">File path for the Integration project</param>
    /// <exception cref="Exception">Throws an <see cref="Exception"/> if something unexpected happens.</exception>
    void CreateNewIntegrationProject(string filePath, bool throwExceptionOnError = false);
    void AddExisting(string folderName, string parentFolder, string[] filePathsToAdd, bool refreshBrowser = true, bool refreshProject = true);
    string GetUniqueDirectoryName(string containerPath, string folderName = null);
    void RefreshProject(bool ChangeWindowToExplorer = true);
    Task RefreshProjectAsync(bool ChangeWindowToExplorer = true);
    KeyedListDictionary GetProjectNamespaces(string startAtFolderName = null);
    void Delete(string itemFilePath, bool allowRefresh = true);
    /// <summary>
    /// newName is passed by ref, so callers read the final name back from it.
    /// </summary>
    void Rename(string itemFilePath, ref string newName);
    void EditCopy(string itemFilePath);
    void EditCut(string itemFilePath);
    /// <summary>
    /// Call CanPaste before EditPaste.
    /// </summary>
    bool CanPaste(string destinationFolderPath);
    /// <summary>
    /// Pastes what the last EditCopy or EditCut selected.
    /// </summary>
    Task EditPaste(string destinationFolderPath);
}
