using Selmerel.Core.AI.MCP;
using Selmerel.Core.AI.MCP.Attributes;
using Selmerel.Core.AI.MCP.Services;
using Selmerel.DataContracts.AI.MCP;
using System.Threading.Tasks;

namespace Selmerel.DataTransfer.AIFeatures.MCPs.Project
{
    /// <summary>
    /// MCP tools for project files, folders, documents, clipboard operations and flow execution.
    /// </summary>
    public interface IProjectControllerMcp : IMcpClientService, IMcpService
    {
        /// <summary>
        /// Gets the name of the currently open project, if a project is open, otherwise, it returns 'No project open'.
        /// </summary>
        Task<McpToolResponse> GetCurrentOpenProject();

        /// <summary>
        /// Opens an existing project from the file path.
        /// </summary>
        /// <param name="projectFilePath">File path of the project file.</param>
        Task<McpToolResponse> OpenExistingProject(string projectFilePath);

        /// <summary>
        /// Creates a new project on the file path.
        /// </summary>
        /// <param name="projectFilePath">File path of the project file.</param>
        Task<McpToolResponse> CreateNewProject(string projectFilePath);

        /// <summary>
        /// Gets all files and folders in the project.
        /// </summary>
        /// <returns>Current files and folder structure in the project.</returns>
        Task<McpToolResponse> GetCurrentProjectFiles(string searchString = null);

        /// <summary>
        /// Gets files of specified file extension and folder structure in the project.
        /// </summary>
        /// <returns>Files of the fiven file extension and current folder structure in the project.</returns>
        Task<McpToolResponse> GetCurrentProjectFilesByExtension(string fileExtension);

        /// <summary>
        /// Gets details about the file with the file path.
        /// </summary>
        /// <param name="filePath">Project file path of the file.</param>
        /// <returns>Name, Type, and Project File Path.</returns>
        Task<McpToolResponse> GetProjectFileDetails(string filePath);

        /// <summary>
        /// A null filter applies no filtering to the open documents.
        /// </summary>
        Task<McpToolResponse> GetCurrentlyOpenDocuments(string filter = null);

        /// <summary>
        /// Gets matching file path(s), name(s), and type(s) from the current project, fuzzy matching.
        /// </summary>
        /// <param name="filter">The filter to search.</param>
        /// <returns>Matching file path(s), name(s), and type(s) from the current project, fuzzy matching.</returns>
        Task<McpToolResponse> PerformProjectSearch(string filter);

        /// <summary>
        /// Atomically creates multiple new items in the project, including folders and files of various types.
        /// </summary>
        /// <param name="fileRequests">The list of file requests to be created, including type, name, and folder path.</param>
        /// <returns>An MCP tool response, containing the result.</returns>
        Task<McpToolResponse> AddMultipleNewItemsInProject(ProjectFileRequest[] fileRequests);

        /// <summary>
        /// Gets the contents (file names and types) within multiple specified project folders.
        /// </summary>
        /// <param name="folderPaths">An array of project file paths for the folders to query.</param>
        /// <returns>An MCP tool response, containing a list of all files and folders found across the specified paths.</returns>
        Task<McpToolResponse> GetMultipleFoldersInfo(string[] folderPaths);

        /// <summary>
        /// Opens multiple documents from the provided project file paths in the IDE.
        /// </summary>
        /// <param name="filePaths">An array of project file paths to open.</param>
        /// <returns>An MCP tool response, containing the result.</returns>
        Task<McpToolResponse> OpenMultipleFiles(string[] filePaths);

        /// <summary>
        /// Gets all file paths and types from multiple specified project folders, with an optional filter by file extension.
        /// </summary>
        /// <param name="folderPaths">An array of project file paths for the folders to query (e.g., [&quot;root&quot;, &quot;root/data&quot;]).</param>
        /// <param name="fileExtension">An optional file extension to filter by (e.g., &quot;.cs&quot;, &quot;.pdf&quot;).</param>
        /// <returns>An MCP tool response, containing a list of matching file paths, names and types across all specified folders.</returns>
        Task<McpToolResponse> GetFilesFromMultipleFolders(string[] folderPaths, string fileExtension = null);

        /// <summary>
        /// Gets the name, project file path, type and extension of the given file path list.
        /// </summary>
        /// <param name="filePaths">The array of file paths to query.</param>
        /// <returns>Name, project file path, type and extension of the provided file paths.</returns>
        Task<McpToolResponse> GetMultipleProjectFileDetails(string[] filePaths);

        /// <summary>
        /// Gets matching file path(s), name(s), and type(s) from the current project for multiple search filters, performing a fuzzy match on each.
        /// </summary>
        /// <param name="searchFilters">The array of filter strings to match.</param>
        /// <returns>A combined list of all matching file paths, names, and types from the current project.</returns>
        Task<McpToolResponse> PerformMultipleProjectSearches(string[] searchFilters);

        /// <summary>
        /// Executes the given flow(s) in the project.
        /// </summary>
        /// <param name="filePaths">File paths of the flows to be executed.</param>
        Task<McpToolResponse> ExecuteMultipleFlows(string[] filePaths);

        /// <summary>
        /// Creates multiple new project folders, each with specified custom folders and files.
        /// </summary>
        /// <param name="folderRequests">An array of FolderRequest objects defining the folders to create.</param>
        Task<McpToolResponse> CreateMultipleFolders(FolderRequest[] folderRequests);

        /// <summary>
        /// Adds multiple existing project folders to the current project, each with specified subfolders and files.
        /// </summary>
        /// <param name="folderRequests">An array of ExistingFolderRequest objects defining the folders to add.</param>
        Task<McpToolResponse> AddMultipleExistingFolders(ExistingFolderRequest[] folderRequests);

        /// <summary>
        /// Atomically adds multiple existing files from their source locations into specified project folders.
        /// </summary>
        /// <param name="fileRequests">An array of ExistingFileRequest objects defining the files to add and their target paths.</param>
        Task<McpToolResponse> AddMultipleExistingFiles(ExistingFileRequest[] fileRequests);

        /// <summary>
        /// Atomically deletes multiple items (files or folders) from the project. Folders will be deleted recursively.
        /// </summary>
        /// <param name="itemPaths">An array of project file paths of the items to delete.</param>
        Task<McpToolResponse> DeleteMultipleItems(string[] itemPaths);

        /// <summary>
        /// Atomically renames multiple items (files or folders) within the project.
        /// </summary>
        /// <param name="renameRequests">An array of rename requests, each containing an old and new project file path.</param>
        Task<McpToolResponse> RenameMultipleItems(RenameRequest[] renameRequests);

        /// <summary>
        /// Deposits multiple items (files or folders) to the virtual clipboard for copying.
        /// </summary>
        /// <param name="itemPaths">An array of project file paths of the items to copy.</param>
        Task<McpToolResponse> CopyMultipleItems(string[] itemPaths);

        /// <summary>
        /// Deposits multiple items (files or folders) to the virtual clipboard for cutting.
        /// </summary>
        /// <param name="itemPaths">An array of project file paths of the items to cut.</param>
        Task<McpToolResponse> CutMultipleItems(string[] itemPaths);

        /// <summary>
        /// Atomically pastes all items from the clipboard into a single specified destination folder in the project.
        /// </summary>
        /// <param name="destinationFolderPath">The project file path of the folder to paste the items into.</param>
        Task<McpToolResponse> PasteToSingleDestination(string destinationFolderPath);

        /// <summary>
        /// Both arguments are optional, and null is passed through as given.
        /// </summary>
        Task<McpToolResponse> CreateDataprepDocument(string fileName = null, string folderName = null);

        /// <summary>
        /// Opens an existing dataprep file by its project path. CreateDataprepDocument makes a new
        /// one.
        /// </summary>
        Task<McpToolResponse> OpenDataprepFromProject(string filePath);
    }
}
