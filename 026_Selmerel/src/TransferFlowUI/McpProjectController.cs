/*
 * Exposes the IDE's project operations as MCP tools: reading the open project, opening or creating
 * a project file, listing and searching its files, and batch operations that create, add, open,
 * delete, copy, cut, paste, rename and run items. The controller is fetched from IdeManager on
 * each use, and the item tree comes from Project.Current, so every call sees whatever project is
 * open at that moment. Single-item tools turn exceptions into error responses. Batch tools handle
 * each entry in its own try block and return one object with counts, per-item entries and a
 * success rate. Copy or cut has to run before a paste, and delete and flow runs wait for a modal
 * Yes/No answer from the user.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Core.AI.MCP.Attributes;
using Selmerel.DataTransfer;
using Selmerel.DataTransfer.AIFeatures.MCPs.Project;
using Selmerel.Transfer.Server;
using Selmerel.Versioning;
using Selmerel.Core.AI.MCP;
using Selmerel.IDE;
using Selmerel.ServerManager;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer;
using DataprepPersister = Selmerel.Transfer.DataprepPersister;
using Selmerel.Persistence;
using Selmerel.WindowsControls;
using System.Windows;
using Application = System.Windows.Application;

namespace Selmerel.TransferFlowUI
{
    /// <summary>
    /// Each public method marked McpTool returns an already completed task built with
    /// Task.FromResult, except PasteToSingleDestination, which awaits the controller's paste.
    /// Callers therefore get synchronous work behind an async signature. All state lives in the IDE
    /// singletons these methods read, not in the instance.
    /// </summary>
    public class McpProjectController : McpServiceBase, IProjectControllerMcp
    {
        /// <summary>
        /// Thrown by ValidateProjectIsOpened when the controller has no current project path. The
        /// text names the two tools that can open or create a project, so the caller knows what to
        /// call next.
        /// </summary>
        private const string NoProjectOpenError = "No project is currently open. " +
    "Use OpenExistingProject() to open an existing project or CreateNewProject() to create a new project.";

        /// <summary>
        /// Text of the CPException raised by the ProjectController property when IdeManager has no
        /// controller. Single-item tools surface it through their catch blocks as an error
        /// response.
        /// </summary>
        private const string NoProjectControllerError = "Unable to access project controller";

        public Guid ClientId { get; set; }

        /// <summary>
        /// Reads IdeManager.Instance.ProjectController on every access instead of caching it, so
        /// each call uses the controller in place at that moment. A null controller becomes a
        /// CPException here rather than a NullReferenceException further down. Inside the batch
        /// loops the property is read per item, so such a throw lands in the per-item catch and is
        /// recorded as a SystemError for that entry.
        /// </summary>
        private IProjectController ProjectController
        {
            get
            {
                var projectController = IdeManager.Instance.ProjectController;
                if (projectController == null)
                {
                    throw new CPException(NoProjectControllerError);
                }
                return projectController;
            }
        }

        /// <summary>
        /// Fixed identifiers for this tool set, overriding the abstract members of McpServiceBase.
        /// </summary>
        public override string ServiceName => "ProjectController";
        public override string Category => "Project";

        /// <summary>
        /// Returns the controller's CurrentProjectPath as Result with Success true, even when no
        /// project is open. ValidateProjectIsOpened treats a null or whitespace path as "no
        /// project", but this tool does not call it, so the caller gets that empty value as a
        /// success. A failure comes only from a missing controller, through the property's
        /// CPException and the catch below.
        /// </summary>
        [McpTool(isUserFacing: true, ProducesOutput = false)]
        public Task<McpToolResponse> GetCurrentOpenProject()
        {
            try
            {
                var openedProject = ProjectController.CurrentProjectPath;

                return Task.FromResult(new McpToolResponse { Success = true, Result = openedProject, ErrorMessage = null });
            }
            catch (Exception ex)
            {
                return Task.FromResult(BuildErrorResponse(ex));
            }
        }

        /// <summary>
        /// Checks the request in four steps: the path is non-empty, the file exists on disk, and
        /// its type is Project; only then is the project opened. Each failed check returns early
        /// with its own message, so nothing is opened and the current project stays as it was.
        /// </summary>
        [McpTool(isUserFacing: true, ProducesOutput = false)]
        public Task<McpToolResponse> OpenExistingProject(string projectFilePath)
        {
            try
            {
                // IsNullOrEmpty lets a path made only of spaces through this check; that path then
                // has to pass the disk test below.
                if (string.IsNullOrEmpty(projectFilePath))
                {
                    return Task.FromResult(BuildErrorResponse("Project file path cannot be empty"));
                }

                // A disk check through FilePath, not ProjectController.FileExists, because the
                // file being opened is the project itself, not a member of the project currently
                // open.
                if (!FilePath.FileExists(projectFilePath))
                {
                    return Task.FromResult(BuildErrorResponse($"Project file does not exist: {projectFilePath}"));
                }

                // GetFileType is an extension on the path string. Only FileType.Project passes, so
                // a .Dp file that exists on disk is still refused here.
                var fileType = projectFilePath.GetFileType();
                if (fileType != FileType.Project)
                {
                    return Task.FromResult(BuildErrorResponse($"Only .cprj files can be opened as projects"));
                }

                // Passes the resource catalog context of JaldaLinContext.Client as the file
                // context. The success message is built only if OpenProject returns without
                // throwing; any exception goes to the catch and becomes an error response.
                IdeManager.Instance.ProjectController.OpenProject(
                    projectFilePath: projectFilePath,
                    fileContext: JaldaLinContext.Client.ResourceCatalogContext);

                return Task.FromResult(BuildSuccessResponse($"Project opened successfully: {projectFilePath}"));
            }
            catch (Exception ex)
            {
                return Task.FromResult(BuildErrorResponse(ex));
            }
        }

        /// <summary>
        /// Refuses, in this order: an empty path, a path with no directory part, a type other than
        /// Project, and a path that already exists. Only after all four checks does it ask the
        /// controller to create the project. Because of this order, a bare name with a wrong
        /// extension is reported with the directory message, not the extension message.
        /// </summary>
        [McpTool(isUserFacing: true, ProducesOutput = false)]
        public Task<McpToolResponse> CreateNewProject(string projectFilePath)
        {
            try
            {
                if (string.IsNullOrEmpty(projectFilePath))
                {
                    return Task.FromResult(BuildErrorResponse("Project file path cannot be empty"));
                }

                // When FilePath reports no directory part for the path, the request is refused.
                // The message asks the caller to get a full location from the user instead of
                // guessing one.
                var directoryName = FilePath.GetDirectoryName(projectFilePath);
                if (string.IsNullOrWhiteSpace(directoryName))
                {
                    return Task.FromResult(BuildErrorResponse(
                        "Project cannot be created at a root directory. " +
                        "Please ask the user to provide the complete path where the new project file should be created."));
                }

                // Reached only when a directory part exists, so the extension message appears only
                // for paths that already name a folder.
                var fileType = projectFilePath.GetFileType();
                if (fileType != FileType.Project)
                {
                    return Task.FromResult(BuildErrorResponse("Project files must have .cprj extension"));
                }

                // An existing file is refused here rather than handed to
                // CreateNewIntegrationProject, so this tool does not reuse a project file that is
                // already on disk.
                if (FilePath.FileExists(projectFilePath))
                {
                    return Task.FromResult(BuildErrorResponse($"Project file already exists: {projectFilePath}"));
                }

                // Runs only after every check has passed. A failure inside the controller is
                // caught below and returned as an error response built from the exception.
                ProjectController.CreateNewIntegrationProject(projectFilePath, true);

                return Task.FromResult(BuildSuccessResponse($"Project created successfully: {projectFilePath}"));
            }
            catch (Exception ex)
            {
                return Task.FromResult(BuildErrorResponse(ex));
            }
        }

        /// <summary>
        /// Splits searchString on '.' to choose the extension passed to FindFilesForExtension.
        /// "Flow.Df" queries extension "Df"; a string with no dot, or with more than one dot, keeps
        /// the "*" wildcard. The part before the first dot only decides whether a path filter runs:
        /// it runs when that part is non-empty and not "*", and then matches the whole
        /// searchString, dot included, case-insensitively against each path. So "*.Df" and ".Df"
        /// both list every Df file without filtering.
        /// </summary>
        [McpTool(isUserFacing: true, ProducesOutput = false)]
        public Task<McpToolResponse> GetCurrentProjectFiles(string searchString = null)
        {
            try
            {
                // A null searchString leaves stringParts null, so extension stays "*", fileName
                // stays null, and the whole project file list is returned unfiltered.
                var stringParts = searchString?.Split(".");
                string fileName = null;
                string extension = "*";

                // Split always returns at least one element for a non-null string, so Length > 0
                // holds whenever stringParts is set. An empty string gives [""] and leaves
                // fileName empty.
                if (stringParts != null && stringParts.Length > 0)
                {
                    fileName = stringParts[0];

                    // Only an exact two-part split sets the extension. "a.b.Df" gives three parts,
                    // so the query stays "*" while the filter still uses the full "a.b.Df".
                    if (stringParts.Length == 2)
                    {
                        extension = stringParts[1];
                    }
                }

                // The Where below is lazy. The filter therefore runs once, when ToList builds the
                // response inside the try, and any exception it raises is caught there too.
                var files = ProjectController.FindFilesForExtension(extension);

                // Apply search filter if provided
                if (!string.IsNullOrWhiteSpace(searchString))
                {
                    if (!string.IsNullOrEmpty(fileName) && !string.Equals("*", fileName, StringComparison.OrdinalIgnoreCase))
                    {
                        files = files.Where(f => f.Path.Contains(searchString, StringComparison.OrdinalIgnoreCase));
                    }
                }

                return Task.FromResult(new McpToolResponse
                {
                    Success = true, Result = files.ToList(), ErrorMessage = null
                });
            }
            catch (Exception ex)
            {
                return Task.FromResult(BuildErrorResponse(ex));
            }
        }

        /// <summary>
        /// Passes fileExtension straight to the controller with no checks, so which forms are
        /// accepted (with or without a dot, "*" for all) is up to FindFilesForExtension. ToList
        /// materializes the list before it is placed in the response.
        /// </summary>
        [McpTool(isUserFacing: true, ProducesOutput = false)]
        public Task<McpToolResponse> GetCurrentProjectFilesByExtension(string fileExtension)
        {
            try
            {
                var files = ProjectController.FindFilesForExtension(fileExtension);

                return Task.FromResult(new McpToolResponse
                {
                    Success = true,
                    Result = files.ToList(),
                    ErrorMessage = null
                });
            }
            catch (Exception ex)
            {
                return Task.FromResult(BuildErrorResponse(ex));
            }
        }

        /// <summary>
        /// Tests membership with the controller's FileExists rather than the disk, so a file that
        /// exists on disk but was never added to the project is reported as missing. The returned
        /// object carries the controller's location and relative path for the file. Exists is read
        /// a second time and comes back true in the normal case, because the same test has just
        /// passed.
        /// </summary>
        [McpTool(isUserFacing: true, ProducesOutput = false)]
        public Task<McpToolResponse> GetProjectFileDetails(string filePath)
        {
            try
            {
                if (string.IsNullOrEmpty(filePath))
                {
                    // Built inline instead of through BuildErrorResponse: ErrorMessage carries the
                    // text and Result is left unset.
                    return Task.FromResult(new McpToolResponse
                    {
                        Success = false, ErrorMessage = "Provided File path cannot be empty",
                    });
                }

                // Asks the controller, not FilePath. A false answer is reported as "not in the
                // project" and stops before any location lookup.
                if (!ProjectController.FileExists(filePath))
                {
                    return Task.FromResult(new McpToolResponse
                    {
                        Success = false, ErrorMessage = "File does not exist in the project" 
                    });
                }

                var fileDetails = new
                {
                    Path = ProjectController.GetFileLocation(filePath),
                    RelativePath = ProjectController.GetRelativePath(filePath),
                    Exists = ProjectController.FileExists(filePath)
                };

                return Task.FromResult(new McpToolResponse
                {
                    Success = true, Result = fileDetails, ErrorMessage = null
                });
            }
            catch (Exception ex)
            {
                return Task.FromResult(BuildErrorResponse(ex));
            }
        }

        /// <summary>
        /// Lists open IDE documents by FileName, falling back to the document's Text when FileName
        /// is null. With a filter, entries that are null or whitespace are dropped and the rest
        /// must contain the filter, ignoring case. With no filter every entry is returned,
        /// including a null one when both FileName and Text are null.
        /// </summary>
        [McpTool(isUserFacing: true, ProducesOutput = false)]
        public Task<McpToolResponse> GetCurrentlyOpenDocuments(string filter = null)
        {
            try
            {
                // Select and Where stay lazy until ToList in the response, so the IDE's document
                // list is read once, at that point, inside the try.
                var openDocuments = IdeManager.Instance.GetDocuments().Select(d => d.FileName ?? d.Text)
                    .Where(f => string.IsNullOrEmpty(filter) || (!string.IsNullOrWhiteSpace(f) && f.Contains(filter, StringComparison.OrdinalIgnoreCase)));

                return Task.FromResult(new McpToolResponse
                {
                    Success = true, Result = openDocuments.ToList(), ErrorMessage = null
                });
            }
            catch (Exception ex)
            {
                return Task.FromResult(BuildErrorResponse(ex));
            }
        }

        /// <summary>
        /// A case-insensitive substring search over the paths of all project files, queried with
        /// "*". For example, the filter "orders" matches both "Flows/Orders.Df" and
        /// "orders_archive/x.Dp". An empty filter is refused instead of returning the whole list; a
        /// whitespace filter runs and matches paths containing that whitespace.
        /// </summary>
        [McpTool(isUserFacing: true, ProducesOutput = false)]
        public Task<McpToolResponse> PerformProjectSearch(string filter)
        { 
            try
            {
                if (string.IsNullOrEmpty(filter))
                {
                    return Task.FromResult(new McpToolResponse
                    {
                        Success = false, ErrorMessage = "Search filter cannot be empty"
                    });
                }

                var searchResults = ProjectController.FindFilesForExtension("*")
                    .Where(f => f.Path.Contains(filter, StringComparison.OrdinalIgnoreCase));

                return Task.FromResult(new McpToolResponse
                {
                    Success = true, Result = searchResults.ToList(), ErrorMessage = null
                });
            }
            catch (Exception ex)
            {
                return Task.FromResult(BuildErrorResponse(ex));
            }
        }

        /// <summary>
        /// For each request, finds the IDE document template for the file type, writes an empty
        /// document to disk, adds it to the project under the resolved folder, and opens it. Each
        /// request runs in its own try, so a failure is recorded and the loop moves on. Empty names
        /// count as skipped, while unknown folders and unsupported types count as failed. The
        /// returned object reports the counts, the per-item results and a success rate computed
        /// over all requests, skipped ones included.
        /// </summary>
        [McpTool(isUserFacing: true, ProducesOutput = false)]
        public Task<McpToolResponse> AddMultipleNewItemsInProject(ProjectFileRequest[] fileRequests)
        {
            try
            {
                // An empty array is refused before any project state is read.
                if (fileRequests.Length == 0)
                {
                    return Task.FromResult(BuildErrorResponse("No file requests provided"));
                }

                // The item tree (TopFolder, FindItem, GetPath) comes from Project.Current, while
                // the changes themselves go through the ProjectController property.
                var project = Project.Current;
                if (project == null)
                {
                    return Task.FromResult(BuildErrorResponse("Project is not open. Please open the project to use this tool."));
                }

                // results holds the per-item outcome objects returned to the caller.
                // successfulItems and skippedItems are only counted, and errors feeds the Failed
                // count. A system error is added to both errors and results, so it appears in the
                // list and in the count.
                var results = new List<object>();
                var successfulItems = new List<string>();
                var errors = new List<object>();
                var skippedItems = new List<string>();

                foreach (var fileRequest in fileRequests)
                {
                    try
                    {
                        if (string.IsNullOrWhiteSpace(fileRequest.FilenameWithExtension))
                        {
                            skippedItems.Add("Empty filename provided");
                            continue;
                        }

                        // With no FolderPath the file goes into the directory of
                        // CurrentProjectPath, next to the project file. Otherwise FolderPath is
                        // used as given, both as the disk location and as the key for FindItem
                        // below.
                        var folderPath = string.IsNullOrWhiteSpace(fileRequest.FolderPath)
                            ? FilePath.GetDirectoryName(ProjectController.CurrentProjectPath)
                            : fileRequest.FolderPath;

                        var fileType = fileRequest.FilenameWithExtension.GetFileType();

                        ProjectItemFolder parentFolder;
                        var fileName = FilePath.GetFileNameWithoutExtension(fileRequest.FilenameWithExtension);
                        // GetUniqueFileName derives the name actually used from the folder, the
                        // base name and the type. createdFilePath joins it to the folder, and
                        // WasRenamed later reports whether that name differs from the requested
                        // name and extension, ignoring case.
                        var uniqueFileName = FilePath.GetUniqueFileName(folderPath, fileName, fileType);
                        var createdFilePath = FilePath.Combine(folderPath, uniqueFileName);

                        // The project's TopFolder becomes the parent when no FolderPath was given,
                        // or when the created file's directory equals the project directory. A
                        // FolderPath that names the project directory itself is therefore mapped
                        // to the root instead of being looked up.
                        if (string.IsNullOrWhiteSpace(fileRequest.FolderPath) || FilePath.AreFilePathsEqual(FilePath.GetDirectoryName(createdFilePath), FilePath.GetDirectoryName(ProjectController.CurrentProjectPath)))
                        {
                            parentFolder = project.TopFolder;
                        }
                        else
                        {      
                            // The as-cast yields null both when nothing is found and when the path
                            // names a file item. Either case is reported below as FolderNotFound.
                            parentFolder = project.FindItem(fileRequest.FolderPath) as ProjectItemFolder;
                        }

                        if (parentFolder == null)
                        {
                            errors.Add(new
                                { FileName = fileRequest.FilenameWithExtension, FolderPath = fileRequest.FolderPath, Status = "Failed", ErrorType = "FolderNotFound", Message = "Folder does not exist." });
                            continue;
                        }

                        // The first template whose FileType matches is used. A missing template
                        // and a template without the MenuAction flag both fail. In either case
                        // SupportedTypes lists the file types of the templates that do carry
                        // MenuAction, so the caller can pick a creatable type.
                        var mgr = IdeManager.Instance.DocumentTemplates;

                        var template = mgr.FirstOrDefault(template => template.FileType == fileType);

                        if (template == null)
                        {
                            var supportedTypes = mgr.Where(template => template.TemplateFlags.HasFlag(DocumentTemplateFlags.MenuAction)).Select(template => template.FileType.ToString()).ToList();

                            errors.Add(new
                            {
                                FileName = fileRequest.FilenameWithExtension,
                                FolderPath = fileRequest.FolderPath,
                                Status = "Failed",
                                ErrorType = "UnsupportedFileType",
                                Message = $"Supported file type not found",
                                SupportedTypes = supportedTypes
                            });
                            continue;
                        }

                        if (!template.TemplateFlags.HasFlag(DocumentTemplateFlags.MenuAction))
                        {
                            var supportedTypes = mgr.Where(template => template.TemplateFlags.HasFlag(DocumentTemplateFlags.MenuAction)).Select(template => template.FileType.ToString()).ToList();

                            errors.Add(new
                            {
                                FileName = fileRequest.FilenameWithExtension,
                                FolderPath = fileRequest.FolderPath,
                                Status = "Failed",
                                ErrorType = "UnsupportedFileType",
                                Message = $"This file type document cannot be created.",
                                SupportedTypes = supportedTypes
                            });
                            continue;
                        }

                        // The order matters: the empty document is written to disk first, then
                        // registered with the project at the parent folder's project path, then
                        // looked up. OpenFile runs only when FindItem returns a ProjectItemFile.
                        // The request is counted as succeeded whether or not it was opened.
                        template.CreateAndSaveEmptyDocument(createdFilePath);
                        ProjectController.AddExisting(string.Empty, project.GetPath(parentFolder), new[] { createdFilePath }, true, false);

                        var createdDocument = project.FindItem(createdFilePath);
                        if (createdDocument is ProjectItemFile)
                        {
                            ProjectController.OpenFile(createdFilePath);
                        }


                        successfulItems.Add(uniqueFileName);

                        // FileName here is the template's Name. The created file's name is in
                        // ActualFileName and its full path in CreatedFilePath.
                        results.Add(new
                        {
                            RequestedFileName = fileRequest.FilenameWithExtension,
                            ActualFileName = uniqueFileName,
                            FileName = template.Name,
                            FolderPath = fileRequest.FolderPath,
                            Status = "Success",
                            CreatedFilePath = createdFilePath,
                            WasRenamed = !string.Equals(fileRequest.FilenameWithExtension, uniqueFileName, StringComparison.OrdinalIgnoreCase)
                        });
                    }
                    catch (Exception ex)
                    {
                        // SystemError entries carry both the exception message and the full
                        // ToString text, stack trace included, in both lists.
                        errors.Add(new
                        {
                            FileName = fileRequest.FilenameWithExtension, FolderPath = fileRequest.FolderPath, Status = "Failed", ErrorType = "SystemError", Message = ex.Message, StackTrace = ex.ToString()
                        });
                        results.Add(new
                        {
                            FileName = fileRequest.FilenameWithExtension, FolderPath = fileRequest.FolderPath, Status = "Failed", ErrorType = "SystemError", Message = ex.Message, StackTrace = ex.ToString()
                        });
                    }
                }

                // Worked example: four requests where two are created, one has an empty name and
                // one names an unknown folder give Succeeded 2, Failed 1, Skipped 1 and
                // SuccessRate (double)2 / 4 * 100 = 50. The cast keeps the division from
                // truncating to 0. The Length > 0 branch always holds here, because an empty array
                // has already returned.
                var finalResult = new
                {
                    TotalProcessed = fileRequests.Length,
                    Succeeded = successfulItems.Count,
                    Failed = errors.Count,
                    Skipped = skippedItems.Count,
                    Results = results.ToArray(),
                    Summary = new
                    {
                        Operation = "AddMultipleNewItemsInProject",
                        TotalItems = fileRequests.Length,
                        SuccessRate = fileRequests.Length > 0 ? (double)successfulItems.Count / fileRequests.Length * 100 : 0,
                        Message = $"Processed {fileRequests.Length} files: {successfulItems.Count} succeeded, {errors.Count} failed, {skippedItems.Count} skipped"
                    }
                };

                // Success is true for the batch as a whole even when every item failed. Callers
                // have to read Failed, Skipped and the per-item Status values to see what
                // happened.
                return Task.FromResult(new McpToolResponse { Success = true, Result = finalResult });
            }
            catch (Exception ex)
            {
                // Reached only for exceptions outside the per-item try, such as reading
                // Project.Current. The response still carries Success true, with the failure
                // described inside Result as a BatchOperationError.
                return Task.FromResult(new McpToolResponse
                {
                    Success = true,
                    Result = new
                    {
                        Status = "Failed",
                        ErrorType = "BatchOperationError",
                        Message = ex.Message,
                        StackTrace = ex.ToString(),
                        TotalItems = fileRequests.Length,
                        Summary = new
                        {
                            Operation = "AddMultipleNewItemsInProject",
                            TotalItems = 0,
                            SuccessRate = 0,
                            Message = "Batch operation failed due to system error"
                        }
                    }
                });
            }
        }

        private FlowDocumentItemAction CreateAction(System.Windows.Point pt, IFlowActionTemplate taskTemplate, string name = null)
        {
            UsageTracker.UpdateToolboxItemUsage(taskTemplate.Name);
            var ta = new FlowDocumentItemAction(taskTemplate, name);
            ta.NodeBounds = ta.GetBoundsInfo(pt.X, pt.Y, taskTemplate);
            return ta;
        }

        private string GetConnectionTemplateName(string connectionName)
        {
            return connectionName switch
            {
                "API Connection" => "SharedRestApiConnection",
                "Database Connection" => "SharedConnection",
                "Cloud Connection" => "SharedWebConnection",
                _ => "Unknown"
            };
        }

        /// <summary>
        /// For each path, reports the folder's subfolders as given by GetAllFolders: the full
        /// count, but at most 50 names. A blank path means the project root and is answered from
        /// TopFolder. Any other path must resolve through FindItem to a folder item, or it is
        /// recorded as FolderNotFound.
        /// </summary>
        [McpTool(isUserFacing: true, ProducesOutput = false)]
        public Task<McpToolResponse> GetMultipleFoldersInfo(string[] folderPaths)
        {
            try
            {
                if (folderPaths.Length == 0)
                {
                    return Task.FromResult(BuildErrorResponse("No folder paths provided"));
                }

                var project = Project.Current;
                if (project == null)
                {
                    return Task.FromResult(BuildErrorResponse("Project is not open. Please open the project to use this tool."));
                }

                var results = new List<object>();
                var successfulItems = new List<string>();
                var errors = new List<object>();

                // Each path has its own try, so an exception from FindItem or GetAllFolders for
                // one path is recorded as a SystemError and the remaining paths still run.
                foreach (var folderPath in folderPaths)
                {
                    try
                    {
                        if (string.IsNullOrWhiteSpace(folderPath))
                        {
                            // The root entry uses the fixed label "Project Root" as its Path and
                            // is counted under that label. Several blank entries in one call each
                            // produce their own root entry.
                            var rootFolders = project.TopFolder.GetAllFolders();
                            var rootFolderInfo = new
                            {
                                Path = "Project Root",
                                SubFolderCount = rootFolders.Count(),
                                SubFolders = rootFolders.Take(50).Select(f => f.Name).ToArray(), // Limit to first 50 for performance
                                Status = "Success",
                                IsRoot = true
                            };
                            results.Add(rootFolderInfo);
                            successfulItems.Add("Project Root");
                            continue;
                        }

                        var folder = project.FindItem(folderPath) as ProjectItemFolder;
                        if (folder == null)
                        {
                            errors.Add(new { FolderPath = folderPath, Status = "Failed", ErrorType = "FolderNotFound", Message = "Folder does not exist in the project" });
                            continue;
                        }

                        var subFolders = folder.GetAllFolders();
                        var folderInfo = new
                        {
                            Path = folderPath,
                            SubFolderCount = subFolders.Count(),
                            SubFolders = subFolders.Take(50).Select(f => f.Name).ToArray(), // Limit to first 50 for performance
                            Status = "Success",
                            IsRoot = false
                        };

                        results.Add(folderInfo);
                        successfulItems.Add(folderPath);
                    }
                    catch (Exception ex)
                    {
                        errors.Add(new 
                        { 
                            FolderPath = folderPath,
                            Status = "Failed",
                            ErrorType = "SystemError",
                            Message = ex.Message,
                            StackTrace = ex.ToString()
                        });
                        results.Add(new 
                        { 
                            FolderPath = folderPath,
                            Status = "Failed",
                            ErrorType = "SystemError",
                            Message = ex.Message,
                            StackTrace = ex.ToString()
                        });
                    }
                }

                // There is no Skipped count: blank paths are answered as the root instead, so
                // Succeeded plus Failed always equals the number of paths. For example, ["",
                // "Flows", "Missing"] with only Flows present gives Succeeded 2, Failed 1 and a
                // SuccessRate of about 66.67.
                var finalResult = new
                {
                    TotalProcessed = folderPaths.Length,
                    Succeeded = successfulItems.Count,
                    Failed = errors.Count,
                    Results = results.ToArray(),
                    Summary = new 
                    {
                        Operation = "GetMultipleFoldersInfo",
                        TotalItems = folderPaths.Length,
                        SuccessRate = folderPaths.Length > 0 ? (double)successfulItems.Count / folderPaths.Length * 100 : 0,
                        Message = $"Processed {folderPaths.Length} folders: {successfulItems.Count} succeeded, {errors.Count} failed"
                    }
                };

                return Task.FromResult(new McpToolResponse 
                { 
                    Success = true, 
                    Result = finalResult
                });
            }
            catch (Exception ex)
            {
                return Task.FromResult(new McpToolResponse 
                { 
                    Success = true, 
                    Result = new 
                    { 
                        Status = "Failed",
                        ErrorType = "BatchOperationError",
                        Message = ex.Message,
                        StackTrace = ex.ToString(),
                        TotalItems = folderPaths.Length,
                        Summary = new 
                        {
                            Operation = "GetMultipleFoldersInfo",
                            TotalItems = 0,
                            SuccessRate = 0,
                            Message = "Batch operation failed due to system error"
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Opens each path that the controller's FileExists accepts, one OpenFile call per entry,
        /// in array order. Paths it does not accept are reported as FileNotFound without any
        /// attempt to open them. Blank entries are counted as skipped, not failed.
        /// </summary>
        [McpTool(isUserFacing: true, ProducesOutput = false)]
        public Task<McpToolResponse> OpenMultipleFiles(string[] filePaths)
        {
            try
            {
                if (filePaths.Length == 0)
                {
                    return Task.FromResult(BuildErrorResponse("No file paths provided"));
                }

                // Only confirms that a project is open; all the per-file work then goes through
                // the controller.
                if (Project.Current == null)
                {
                    return Task.FromResult(BuildErrorResponse("Project is not open. Please open the project to use this tool."));
                }

                var results = new List<object>();
                var successfulItems = new List<string>();
                var errors = new List<object>();
                var skippedItems = new List<string>();

                foreach (var filePath in filePaths)
                {
                    try
                    {
                        if (string.IsNullOrWhiteSpace(filePath))
                        {
                            skippedItems.Add("Empty file path provided");
                            continue;
                        }

                        if (!ProjectController.FileExists(filePath))
                        {
                            errors.Add(new { FilePath = filePath, Status = "Failed", ErrorType = "FileNotFound", Message = "File does not exist in the project" });
                            continue;
                        }

                        ProjectController.OpenFile(filePath);

                        successfulItems.Add(filePath);
                        results.Add(new
                        {
                            FilePath = filePath,
                            Status = "Success",
                            Message = "File opened successfully"
                        });
                    }
                    catch (Exception ex)
                    {
                        errors.Add(new 
                        { 
                            FilePath = filePath, 
                            Status = "Failed", 
                            ErrorType = "SystemError", 
                            Message = ex.Message, 
                            StackTrace = ex.ToString() 
                        });
                        results.Add(new 
                        { 
                            FilePath = filePath, 
                            Status = "Failed", 
                            ErrorType = "SystemError", 
                            Message = ex.Message, 
                            StackTrace = ex.ToString() 
                        });
                    }
                }

                // Example: ["A.Df", "", "Gone.Df"] with only A in the project gives Succeeded 1,
                // Failed 1, Skipped 1 and SuccessRate 1 / 3 * 100, about 33.33.
                var finalResult = new
                {
                    TotalProcessed = filePaths.Length,
                    Succeeded = successfulItems.Count,
                    Failed = errors.Count,
                    Skipped = skippedItems.Count,
                    Results = results.ToArray(),
                    Summary = new
                    {
                        Operation = "OpenMultipleFiles",
                        TotalItems = filePaths.Length,
                        SuccessRate = filePaths.Length > 0 ? (double)successfulItems.Count / filePaths.Length * 100 : 0,
                        Message = $"Processed {filePaths.Length} files: {successfulItems.Count} succeeded, {errors.Count} failed, {skippedItems.Count} skipped"
                    }
                };

                return Task.FromResult(new McpToolResponse { Success = true, Result = finalResult });
            }
            catch (Exception ex)
            {
                return Task.FromResult(new McpToolResponse
                {
                    Success = true,
                    Result = new
                    {
                        Status = "Failed",
                        ErrorType = "BatchOperationError",
                        Message = ex.Message,
                        StackTrace = ex.ToString(),
                        TotalItems = filePaths.Length,
                        Summary = new
                        {
                            Operation = "OpenMultipleFiles",
                            TotalItems = 0,
                            SuccessRate = 0,
                            Message = "Batch operation failed due to system error"
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Lists project files per folder, restricted to fileExtension when one is given; null
        /// means "*". A blank entry returns every matching file in the project under the label
        /// "Project Root". A named folder must resolve through FindItem to a folder item. Its files
        /// are the whole-project list filtered to paths that start with folderPath, ignoring case.
        /// </summary>
        [McpTool(isUserFacing: true, ProducesOutput = false)]
        public Task<McpToolResponse> GetFilesFromMultipleFolders(string[] folderPaths, string fileExtension = null)
        {
            try
            {
                if (folderPaths.Length == 0)
                {
                    return Task.FromResult(BuildErrorResponse("No folder paths provided"));
                }

                var project = Project.Current;
                if (project == null)
                {
                    return Task.FromResult(BuildErrorResponse("Project is not open. Please open the project to use this tool."));
                }

                var results = new List<object>();
                var successfulItems = new List<string>();
                var errors = new List<object>();

                foreach (var folderPath in folderPaths)
                {
                    try
                    {
                        if (string.IsNullOrWhiteSpace(folderPath))
                        {
                            // FileCount and Files come from the same query result, so for the root
                            // entry they describe the same set.
                            var rootProjectFiles = ProjectController.FindFilesForExtension(fileExtension ?? "*");
                            var rootFileInfo = new
                            {
                                FolderPath = "Project Root",
                                FileCount = rootProjectFiles.Count(),
                                Files = rootProjectFiles.ToList(),
                                Status = "Success",
                                IsRoot = true
                            };
                            results.Add(rootFileInfo);
                            successfulItems.Add("Project Root");
                            continue;
                        }

                        var folder = project.FindItem(folderPath) as ProjectItemFolder;
                        if (folder == null)
                        {
                            errors.Add(new { FolderPath = folderPath, Status = "Failed", ErrorType = "FolderNotFound", Message = "Folder does not exist in the project" });
                            continue;
                        }

                        // Get all files in the project that are within this folder
                        var allProjectFiles = ProjectController.FindFilesForExtension(fileExtension ?? "*");
                        // The whole project is queried again for each folder entry, so n folder
                        // paths cost n full listings. ToList fixes the match set so that FileCount
                        // and Files agree.
                        var folderFiles = allProjectFiles
                            .Where(f => f.Path.StartsWith(folderPath, StringComparison.OrdinalIgnoreCase))
                            .ToList();

                        var folderInfo = new
                        {
                            FolderPath = folderPath,
                            FileCount = folderFiles.Count,
                            Files = folderFiles,
                            Status = "Success",
                            IsRoot = false
                        };

                        results.Add(folderInfo);
                        successfulItems.Add(folderPath);
                    }
                    catch (Exception ex)
                    {
                        errors.Add(new 
                        { 
                            FolderPath = folderPath,
                            Status = "Failed",
                            ErrorType = "SystemError",
                            Message = ex.Message,
                            StackTrace = ex.ToString()
                        });
                        results.Add(new 
                        { 
                            FolderPath = folderPath,
                            Status = "Failed",
                            ErrorType = "SystemError",
                            Message = ex.Message,
                            StackTrace = ex.ToString()
                        });
                    }
                }

                var finalResult = new
                {
                    TotalProcessed = folderPaths.Length,
                    Succeeded = successfulItems.Count,
                    Failed = errors.Count,
                    Results = results.ToArray(),
                    Summary = new 
                    {
                        Operation = "GetFilesFromMultipleFolders",
                        TotalItems = folderPaths.Length,
                        SuccessRate = folderPaths.Length > 0 ? (double)successfulItems.Count / folderPaths.Length * 100 : 0,
                        Message = $"Processed {folderPaths.Length} folders: {successfulItems.Count} succeeded, {errors.Count} failed"
                    }
                };

                return Task.FromResult(new McpToolResponse 
                { 
                    Success = true, 
                    Result = finalResult
                });
            }
            catch (Exception ex)
            {
                return Task.FromResult(new McpToolResponse
                {
                    Success = true,
                    Result = new
                    {
                        Status = "Failed",
                        ErrorType = "BatchOperationError",
                        Message = ex.Message,
                        StackTrace = ex.ToString(),
                        TotalItems = folderPaths.Length,
                        Summary = new
                        {
                            Operation = "GetFilesFromMultipleFolders",
                            TotalItems = 0,
                            SuccessRate = 0,
                            Message = "Batch operation failed due to system error"
                        }
                    }
                });
            }
        }

        /// <summary>
        /// The batch form of GetProjectFileDetails. Blank paths and paths the controller's
        /// FileExists rejects are reported as errors (EmptyFilePath, FileNotFound) rather than
        /// skipped. Succeeded plus Failed therefore always equals the number of paths, and the
        /// result has no Skipped count.
        /// </summary>
        [McpTool(isUserFacing: true, ProducesOutput = false)]
        public Task<McpToolResponse> GetMultipleProjectFileDetails(string[] filePaths)
        {
            try
            {
                if (filePaths.Length == 0)
                {
                    return Task.FromResult(BuildErrorResponse("No file paths provided"));
                }

                if (Project.Current == null)
                {
                    return Task.FromResult(BuildErrorResponse("Project is not open. Please open the project to use this tool."));
                }

                var results = new List<object>();
                var successfulItems = new List<string>();
                var errors = new List<object>();

                // Each path runs in its own try. A controller exception while reading location or
                // relative path is recorded as a SystemError, and no partial details object is
                // added.
                foreach (var filePath in filePaths)
                {
                    try
                    {
                        if (string.IsNullOrWhiteSpace(filePath))
                        {
                            errors.Add(new 
                            { 
                                FilePath = filePath, 
                                Status = "Failed", 
                                ErrorType = "EmptyFilePath", 
                                Message = "File path cannot be empty" 
                            });
                            continue;
                        }

                        if (!ProjectController.FileExists(filePath))
                        {
                            errors.Add(new 
                            { 
                                FilePath = filePath, 
                                Status = "Failed", 
                                ErrorType = "FileNotFound", 
                                Message = "File does not exist in the project" 
                            });
                            continue;
                        }

                        // Get file details
                        var fileDetails = new
                        {
                            FilePath = filePath,
                            Location = ProjectController.GetFileLocation(filePath),
                            RelativePath = ProjectController.GetRelativePath(filePath),
                            Exists = ProjectController.FileExists(filePath),
                            Status = "Success"
                        };

                        results.Add(fileDetails);
                        successfulItems.Add(filePath);
                    }
                    catch (Exception ex)
                    {
                        errors.Add(new 
                        { 
                            FilePath = filePath, 
                            Status = "Failed", 
                            ErrorType = "SystemError", 
                            Message = ex.Message, 
                            StackTrace = ex.ToString() 
                        });
                        results.Add(new 
                        { 
                            FilePath = filePath, 
                            Status = "Failed", 
                            ErrorType = "SystemError", 
                            Message = ex.Message, 
                            StackTrace = ex.ToString() 
                        });
                    }
                }

                var finalResult = new
                {
                    TotalProcessed = filePaths.Length,
                    Succeeded = successfulItems.Count,
                    Failed = errors.Count,
                    Results = results.ToArray(),
                    Summary = new
                    {
                        Operation = "GetMultipleProjectFileDetails",
                        TotalItems = filePaths.Length,
                        SuccessRate = filePaths.Length > 0 ? (double)successfulItems.Count / filePaths.Length * 100 : 0,
                        Message = $"Processed {filePaths.Length} files: {successfulItems.Count} succeeded, {errors.Count} failed"
                    }
                };

                return Task.FromResult(new McpToolResponse { Success = true, Result = finalResult });
            }
            catch (Exception ex)
            {
                return Task.FromResult(new McpToolResponse
                {
                    Success = true,
                    Result = new
                    {
                        Status = "Failed",
                        ErrorType = "BatchOperationError",
                        Message = ex.Message,
                        StackTrace = ex.ToString(),
                        TotalItems = filePaths.Length,
                        Summary = new
                        {
                            Operation = "GetMultipleProjectFileDetails",
                            TotalItems = 0,
                            SuccessRate = 0,
                            Message = "Batch operation failed due to system error"
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Runs the same substring match as PerformProjectSearch once per filter, each against a
        /// fresh full-project listing, and groups the hits under their filter with a ResultCount. A
        /// path that matches several filters appears in each of those groups.
        /// </summary>
        [McpTool(isUserFacing: true, ProducesOutput = false)]
        public Task<McpToolResponse> PerformMultipleProjectSearches(string[] searchFilters)
        {
            try
            {
                if (searchFilters.Length == 0)
                {
                    return Task.FromResult(BuildErrorResponse("No search filters provided"));
                }

                if (Project.Current == null)
                {
                    return Task.FromResult(BuildErrorResponse("Project is not open. Please open the project to use this tool."));
                }

                var results = new List<object>();
                var successfulItems = new List<string>();
                var errors = new List<object>();

                foreach (var filter in searchFilters)
                {
                    try
                    {
                        // Only null and "" are refused here, as EmptyFilter errors. A filter of
                        // spaces runs and matches paths that contain spaces.
                        if (string.IsNullOrEmpty(filter))
                        {
                            errors.Add(new 
                            { 
                                SearchFilter = filter, 
                                Status = "Failed", 
                                ErrorType = "EmptyFilter", 
                                Message = "Search filter cannot be empty" 
                            });
                            continue;
                        }

                        var searchResults = ProjectController.FindFilesForExtension("*")
                            .Where(f => f.Path.Contains(filter, StringComparison.OrdinalIgnoreCase))
                            .ToList();

                        var searchResult = new
                        {
                            SearchFilter = filter,
                            ResultCount = searchResults.Count,
                            Results = searchResults,
                            Status = "Success"
                        };

                        results.Add(searchResult);
                        successfulItems.Add(filter);
                    }
                    catch (Exception ex)
                    {
                        errors.Add(new 
                        { 
                            SearchFilter = filter, 
                            Status = "Failed", 
                            ErrorType = "SystemError", 
                            Message = ex.Message, 
                            StackTrace = ex.ToString() 
                        });
                        results.Add(new 
                        { 
                            SearchFilter = filter, 
                            Status = "Failed", 
                            ErrorType = "SystemError", 
                            Message = ex.Message, 
                            StackTrace = ex.ToString() 
                        });
                    }
                }

                var finalResult = new
                {
                    TotalProcessed = searchFilters.Length,
                    Succeeded = successfulItems.Count,
                    Failed = errors.Count,
                    Results = results.ToArray(),
                    Summary = new
                    {
                        Operation = "PerformMultipleProjectSearches",
                        TotalItems = searchFilters.Length,
                        SuccessRate = searchFilters.Length > 0 ? (double)successfulItems.Count / searchFilters.Length * 100 : 0,
                        Message = $"Processed {searchFilters.Length} searches: {successfulItems.Count} succeeded, {errors.Count} failed"
                    }
                };

                return Task.FromResult(new McpToolResponse { Success = true, Result = finalResult });
            }
            catch (Exception ex)
            {
                return Task.FromResult(new McpToolResponse
                {
                    Success = true,
                    Result = new
                    {
                        Status = "Failed",
                        ErrorType = "BatchOperationError",
                        Message = ex.Message,
                        StackTrace = ex.ToString(),
                        TotalItems = searchFilters.Length,
                        Summary = new
                        {
                            Operation = "PerformMultipleProjectSearches",
                            TotalItems = 0,
                            SuccessRate = 0,
                            Message = "Batch operation failed due to system error"
                        }
                    }
                });
            }
        }

        /// <summary>
        /// For each path: opens it in the IDE, checks that its file type can run, asks the user
        /// with a modal Yes/No box, and starts it through Start only on Yes. The file is opened
        /// before the run check, so a file whose type cannot run is still left open. A No answer
        /// counts as skipped and is also listed with Status Cancelled.
        /// </summary>
        [McpTool(isUserFacing: true, ProducesOutput = false)]
        public Task<McpToolResponse> ExecuteMultipleFlows(string[] filePaths)
        {
            try
            {
                if (filePaths.Length == 0)
                {
                    return Task.FromResult(BuildErrorResponse("No file paths provided"));
                }

                if (Project.Current == null)
                {
                    return Task.FromResult(BuildErrorResponse("Project is not open. Please open the project to use this tool."));
                }

                var results = new List<object>();
                var successfulItems = new List<string>();
                var errors = new List<object>();
                var skippedItems = new List<string>();
                // index grows only when a flow is started, so it numbers started flows, not array
                // positions. With paths [A (cannot run), B, C], B gets 0 and C gets 1.
                int index = 0;

                foreach (var filePath in filePaths)
                {
                    try
                    {
                        // Empty entries are errors here (EmptyFilePath), not skips, so
                        // skippedItems counts only user cancellations.
                        if (string.IsNullOrEmpty(filePath))
                        {
                            errors.Add(new 
                            { 
                                FilePath = filePath, 
                                Status = "Failed", 
                                ErrorType = "EmptyFilePath", 
                                Message = "File path cannot be empty" 
                            });
                            continue;
                        }

                        ProjectController.OpenFile(filePath);

                        // The file type comes from the path via GetFileType and drives both the
                        // CanRun test and the error text.
                        var docType = filePath.GetFileType();
                        var mgr = IdeManager.Instance.DocumentTemplates;
                        // When IdeManager says the type cannot run, SupportedTypes lists the file
                        // types of templates that carry the CanRun flag.
                        var canRun = IdeManager.Instance.CanRun(docType);

                        if (!canRun)
                        {
                            var supportedTypes = mgr.Where(template => template.TemplateFlags.HasFlag(DocumentTemplateFlags.CanRun)).Select(template => template.FileType.ToString()).ToList();

                            errors.Add(new
                            {
                                FilePath = filePath,
                                Status = "Failed",
                                ErrorType = "UnsupportedFileType",
                                Message = $"<{docType}> is not supported",
                                SupportedTypes = supportedTypes
                            });
                            continue;
                        }

                        // The prompt is modal and owned by the application's main window, so each
                        // flow waits for its own user answer before the next path is processed.
                        MessageBoxResult result = InfoBoxWPF.ShowYesNo(Application.Current.MainWindow, "Are you sure you want to execute the flow at:\n" + filePath + "?");
                        if (result != MessageBoxResult.Yes)
                        {
                            skippedItems.Add(filePath);
                            results.Add(new
                            {
                                FilePath = filePath,
                                Status = "Cancelled",
                                Message = "Flow execution cancelled by user"
                            });
                            continue;
                        }

                        // Postfix increment: the current value is passed first, then index grows,
                        // so the first started flow gets 0.
                        Start(filePath, index++);

                        successfulItems.Add(filePath);
                        results.Add(new
                        {
                            FilePath = filePath,
                            Status = "Success",
                            Message = "Flow execution started successfully"
                        });
                    }
                    catch (Exception ex)
                    {
                        errors.Add(new 
                        { 
                            FilePath = filePath, 
                            Status = "Failed", 
                            ErrorType = "SystemError", 
                            Message = ex.Message, 
                            StackTrace = ex.ToString() 
                        });
                        results.Add(new 
                        { 
                            FilePath = filePath, 
                            Status = "Failed", 
                            ErrorType = "SystemError", 
                            Message = ex.Message, 
                            StackTrace = ex.ToString() 
                        });
                    }
                }

                // The message calls skipped items "cancelled", matching the Cancelled status in
                // their entries. Example: three paths where one cannot run, one is declined and
                // one is started give Succeeded 1, Failed 1, Skipped 1.
                var finalResult = new
                {
                    TotalProcessed = filePaths.Length,
                    Succeeded = successfulItems.Count,
                    Failed = errors.Count,
                    Skipped = skippedItems.Count,
                    Results = results.ToArray(),
                    Summary = new
                    {
                        Operation = "ExecuteMultipleFlows",
                        TotalItems = filePaths.Length,
                        SuccessRate = filePaths.Length > 0 ? (double)successfulItems.Count / filePaths.Length * 100 : 0,
                        Message = $"Processed {filePaths.Length} flows: {successfulItems.Count} succeeded, {errors.Count} failed, {skippedItems.Count} cancelled"
                    }
                };

                return Task.FromResult(new McpToolResponse { Success = true, Result = finalResult });
            }
            catch (Exception ex)
            {
                return Task.FromResult(new McpToolResponse
                {
                    Success = true,
                    Result = new
                    {
                        Status = "Failed",
                        ErrorType = "BatchOperationError",
                        Message = ex.Message,
                        StackTrace = ex.ToString(),
                        TotalItems = filePaths.Length,
                        Summary = new
                        {
                            Operation = "ExecuteMultipleFlows",
                            TotalItems = 0,
                            SuccessRate = 0,
                            Message = "Batch operation failed due to system error"
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Builds an archive of the flow and its dependencies, then hands it to TransferStarter as
        /// a synchronous start. When LorlaviaArchive reports the dependents as not accessible, the
        /// flow document is loaded from disk first and passed to the archive builder; otherwise
        /// null is passed. IsMonitor is true for index 0 through 5, so only the first six flows
        /// started in one ExecuteMultipleFlows call have it set. PushdownOption is always None.
        /// </summary>
        private void Start(string path, long index)
        {
            FlowDocument flowDocument = null;

            if (!LorlaviaArchive.DependentsAreAccessible(path))
            {
                // Loaded with a null archive and context. The document is used only as input to
                // BuildArchiveForFlowAndDependencies below.
                flowDocument = FlowDocument.Load(path, archive: null, context: null);
            }

            // The returned archive is placed in the job context as ArchiveBytes, next to the
            // flow's own path.
            var archive = LorlaviaArchive.BuildArchiveForFlowAndDependencies(path, flowDocument);

            var jobContext = new JobStartContext
            {
                PushdownOption = PushdownOption.None, 
                FilePath = path,
                IsMonitor = index <= 5L,
                ArchiveBytes = archive,
                IsSynchronousStart = true
            };

            // Exceptions raised by the start propagate to the per-item catch in
            // ExecuteMultipleFlows and are recorded there as a SystemError for this path.
            TransferStarter.Start(jobContext);
        }

        /// <summary>
        /// Creates each named folder under a parent: the project root when ParentFolderPath is
        /// blank, otherwise a folder item found by FindItem. A name already present among the
        /// parent's folders, compared ignoring case, fails as DuplicateFolderName. After AddFolder,
        /// the folder list is read again, and the last case-insensitive name match is taken as
        /// proof that the folder was created. If none is found, the request fails with
        /// FolderCreationFailed even though AddFolder did not throw.
        /// </summary>
        [McpTool(isUserFacing: true, ProducesOutput = false)]
        public Task<McpToolResponse> CreateMultipleFolders(FolderRequest[] folderRequests)
        {
            try
            {
                if (folderRequests.Length == 0)
                {
                    return Task.FromResult(BuildErrorResponse("No folder requests provided"));
                }

                var project = Project.Current;
                if (project == null)
                {
                    return Task.FromResult(BuildErrorResponse("Project is not open. Please open the project to use this tool."));
                }

                var results = new List<object>();
                var successfulItems = new List<string>();
                var errors = new List<object>();

                foreach (var folderRequest in folderRequests)
                {
                    try
                    {
                        // Only blankness is checked; the name's characters are passed to AddFolder
                        // as given.
                        if (string.IsNullOrWhiteSpace(folderRequest.FolderName))
                        {
                            errors.Add(new 
                            {
                                FolderName = folderRequest.FolderName,
                                ParentFolderPath = folderRequest.ParentFolderPath,
                                Status = "Failed",
                                ErrorType = "EmptyFolderName",
                                Message = "Folder name cannot be empty"
                            });
                            continue;
                        }

                        // Determine parent folder
                        ProjectItemFolder parentFolder;
                        if (string.IsNullOrWhiteSpace(folderRequest.ParentFolderPath))
                        {
                            parentFolder = project.TopFolder;
                        }
                        else
                        {
                            // The as-cast maps both an unknown path and a path naming a file to
                            // null, and both are reported as ParentFolderNotFound.
                            parentFolder = project.FindItem(folderRequest.ParentFolderPath) as ProjectItemFolder;
                            if (parentFolder == null)
                            {
                                errors.Add(new 
                                {
                                    FolderName = folderRequest.FolderName,
                                    ParentFolderPath = folderRequest.ParentFolderPath,
                                    Status = "Failed",
                                    ErrorType = "ParentFolderNotFound",
                                    Message = "Parent folder does not exist in the project"
                                });
                                continue;
                            }
                        }

                        // Check if folder already exists
                        var subFolders = parentFolder.GetAllFolders();
                        var existingFolder = subFolders.FirstOrDefault(f => 
                            f.Name.Equals(folderRequest.FolderName, StringComparison.OrdinalIgnoreCase));
                        
                        if (existingFolder != null)
                        {
                            errors.Add(new 
                            {
                                FolderName = folderRequest.FolderName,
                                ParentFolderPath = folderRequest.ParentFolderPath,
                                Status = "Failed",
                                ErrorType = "DuplicateFolderName",
                                Message = "A folder with this name already exists in the parent folder"
                            });
                            continue;
                        }

                        // Create the folder
                        ProjectController.AddFolder(folderRequest.FolderName, folderRequest.ParentFolderPath);
                        
                        // Verify folder was created
                        var createdFolder = parentFolder.GetAllFolders().LastOrDefault(f => 
                            f.Name.Equals(folderRequest.FolderName, StringComparison.OrdinalIgnoreCase));
                        
                        // CreatedPath is the project path of the folder found by the re-read, as
                        // computed by project.GetPath.
                        if (createdFolder != null)
                        {
                            successfulItems.Add(folderRequest.FolderName);
                            results.Add(new 
                            {
                                FolderName = folderRequest.FolderName,
                                ParentFolderPath = folderRequest.ParentFolderPath,
                                CreatedPath = project.GetPath(createdFolder),
                                Status = "Success"
                            });
                        }
                        else
                        {
                            errors.Add(new 
                            {
                                FolderName = folderRequest.FolderName,
                                ParentFolderPath = folderRequest.ParentFolderPath,
                                Status = "Failed",
                                ErrorType = "FolderCreationFailed",
                                Message = "Failed to create folder in the project"
                            });
                        }
                    }
                    catch (Exception ex)
                    {
                        errors.Add(new 
                        { 
                            FolderName = folderRequest.FolderName,
                            ParentFolderPath = folderRequest.ParentFolderPath,
                            Status = "Failed",
                            ErrorType = "SystemError",
                            Message = ex.Message,
                            StackTrace = ex.ToString()
                        });
                        results.Add(new 
                        { 
                            FolderName = folderRequest.FolderName,
                            ParentFolderPath = folderRequest.ParentFolderPath,
                            Status = "Failed",
                            ErrorType = "SystemError",
                            Message = ex.Message,
                            StackTrace = ex.ToString()
                        });
                    }
                }

                // Example under the root, where "Data" did not exist before: requests "Data", ""
                // and "Data" give a success, then EmptyFolderName, then DuplicateFolderName,
                // because the first one is now among the root's folders. The result is Succeeded
                // 1, Failed 2 and SuccessRate about 33.33.
                var finalResult = new
                {
                    TotalProcessed = folderRequests.Length,
                    Succeeded = successfulItems.Count,
                    Failed = errors.Count,
                    Results = results.ToArray(),
                    Summary = new 
                    {
                        Operation = "CreateMultipleFolders",
                        TotalItems = folderRequests.Length,
                        SuccessRate = folderRequests.Length > 0 ? (double)successfulItems.Count / folderRequests.Length * 100 : 0,
                        Message = $"Processed {folderRequests.Length} folders: {successfulItems.Count} succeeded, {errors.Count} failed"
                    }
                };

                return Task.FromResult(new McpToolResponse 
                { 
                    Success = true, 
                    Result = finalResult
                });
            }
            catch (Exception ex)
            {
                return Task.FromResult(new McpToolResponse 
                { 
                    Success = true, 
                    Result = new 
                    {
                        Status = "Failed",
                        ErrorType = "BatchOperationError",
                        Message = ex.Message,
                        StackTrace = ex.ToString(),
                        TotalItems = folderRequests.Length,
                        Summary = new 
                        {
                            Operation = "CreateMultipleFolders",
                            TotalItems = 0,
                            SuccessRate = 0,
                            Message = "Batch operation failed due to system error"
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Registers folders that already exist on disk. Each request needs an existing directory,
        /// a parent that is the root or a project folder, a directory that IsSelfOrAncestor places
        /// under the parent's project path, and a directory not already among the parent's folders.
        /// AddExistingDirectory receives ParentFolderPath as given plus only the last segment of
        /// FolderPath, so the controller gets the folder's name and parent, not its full disk path.
        /// </summary>
        [McpTool(isUserFacing: true, ProducesOutput = false)]
        public Task<McpToolResponse> AddMultipleExistingFolders(ExistingFolderRequest[] folderRequests)
        {
            try
            {
                if (folderRequests.Length == 0)
                {
                    return Task.FromResult(BuildErrorResponse("No folder requests provided"));
                }

                var project = Project.Current;
                if (project == null)
                {
                    return Task.FromResult(BuildErrorResponse("Project is not open. Please open the project to use this tool."));
                }

                var results = new List<object>();
                var successfulItems = new List<string>();
                var errors = new List<object>();

                foreach (var folderRequest in folderRequests)
                {
                    try
                    {
                        if (string.IsNullOrWhiteSpace(folderRequest.FolderPath))
                        {
                            errors.Add(new
                            {
                                FolderPath = folderRequest.FolderPath,
                                ParentFolderPath = folderRequest.ParentFolderPath,
                                Status = "Failed",
                                ErrorType = "EmptyFolderPath",
                                Message = "Folder path cannot be empty"
                            });
                            continue;
                        }

                        // Check if the folder exists on file system
                        if (!FilePath.DirectoryExists(folderRequest.FolderPath))
                        {
                            errors.Add(new
                            {
                                FolderPath = folderRequest.FolderPath,
                                ParentFolderPath = folderRequest.ParentFolderPath,
                                Status = "Failed",
                                ErrorType = "FolderNotFound",
                                Message = "Folder does not exist on the file system"
                            });
                            continue;
                        }

                        // Determine parent folder
                        ProjectItemFolder parentFolder;
                        // A blank ParentFolderPath selects the project root for the checks below;
                        // the blank value itself is still what is passed to AddExistingDirectory.
                        if (string.IsNullOrWhiteSpace(folderRequest.ParentFolderPath))
                        {
                            parentFolder = project.TopFolder;
                        }
                        else
                        {
                            parentFolder = project.FindItem(folderRequest.ParentFolderPath) as ProjectItemFolder;
                            if (parentFolder == null)
                            {
                                errors.Add(new
                                {
                                    FolderPath = folderRequest.FolderPath,
                                    ParentFolderPath = folderRequest.ParentFolderPath,
                                    Status = "Failed",
                                    ErrorType = "ParentFolderNotFound",
                                    Message = "Parent folder does not exist in the project"
                                });
                                continue;
                            }
                        }

                        // IsSelfOrAncestor is called with the parent's project path first and the
                        // requested directory second. A directory it rejects fails as
                        // FolderOutsideProject, before any duplicate scan.
                        if (!FilePath.IsSelfOrAncestor(project.GetPath(parentFolder), folderRequest.FolderPath))
                        {
                            errors.Add(new
                            {
                                FolderPath = folderRequest.FolderPath,
                                ParentFolderPath = folderRequest.ParentFolderPath,
                                Status = "Failed",
                                ErrorType = "FolderOutsideProject",
                                Message = "Cannot add a folder that is not contained within the project structure"
                            });
                            continue;
                        }

                        // Check if folder already exists in the project
                        var allFolders = parentFolder.GetAllFolders();
                        // The scan compares project.GetPath(item) with FolderPath using ordinal
                        // ==, so FolderPath has to be written exactly as GetPath renders it to be
                        // caught here. On a match the flag ends the scan and skips the add.
                        var alreadyAdded = false;
                        foreach (var item in allFolders)
                        {
                            if (project.GetPath(item) == folderRequest.FolderPath)
                            {
                                errors.Add(new
                                {
                                    FolderPath = folderRequest.FolderPath,
                                    ParentFolderPath = folderRequest.ParentFolderPath,
                                    Status = "Failed",
                                    ErrorType = "FolderAlreadyExists",
                                    Message = "This folder is already added to the project"
                                });
                                alreadyAdded = true;
                                break;
                            }
                        }

                        if (alreadyAdded)
                        {
                            continue;
                        }

                        // Extract folder name from path for tracking
                        var folderName = FilePath.GetFileName(folderRequest.FolderPath);

                        // Add the existing folder to the project
                        ProjectController.AddExistingDirectory(folderRequest.ParentFolderPath, folderName);

                        successfulItems.Add(folderRequest.FolderPath);
                        results.Add(new
                        {
                            FolderPath = folderRequest.FolderPath,
                            ParentFolderPath = folderRequest.ParentFolderPath,
                            FolderName = folderName,
                            Status = "Success"
                        });
                    }
                    catch (Exception ex)
                    {
                        errors.Add(new
                        {
                            FolderPath = folderRequest.FolderPath,
                            ParentFolderPath = folderRequest.ParentFolderPath,
                            Status = "Failed",
                            ErrorType = "SystemError",
                            Message = ex.Message,
                            StackTrace = ex.ToString()
                        });
                        results.Add(new
                        {
                            FolderPath = folderRequest.FolderPath,
                            ParentFolderPath = folderRequest.ParentFolderPath,
                            Status = "Failed",
                            ErrorType = "SystemError",
                            Message = ex.Message,
                            StackTrace = ex.ToString()
                        });
                    }
                }

                var finalResult = new
                {
                    TotalProcessed = folderRequests.Length,
                    Succeeded = successfulItems.Count,
                    Failed = errors.Count,
                    Results = results.ToArray(),
                    Summary = new
                    {
                        Operation = "AddMultipleExistingFolders",
                        TotalItems = folderRequests.Length,
                        SuccessRate = folderRequests.Length > 0 ? (double)successfulItems.Count / folderRequests.Length * 100 : 0,
                        Message = $"Processed {folderRequests.Length} folders: {successfulItems.Count} succeeded, {errors.Count} failed"
                    }
                };

                return Task.FromResult(new McpToolResponse
                {
                    Success = true,
                    Result = finalResult
                });
            }
            catch (Exception ex)
            {
                return Task.FromResult(new McpToolResponse
                {
                    Success = true,
                    Result = new
                    {
                        Status = "Failed",
                        ErrorType = "BatchOperationError",
                        Message = ex.Message,
                        StackTrace = ex.ToString(),
                        TotalItems = folderRequests.Length,
                        Summary = new
                        {
                            Operation = "AddMultipleExistingFolders",
                            TotalItems = 0,
                            SuccessRate = 0,
                            Message = "Batch operation failed due to system error"
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Registers files already on disk. Each one needs an existing file, a parent that is the
        /// root or a project folder, and must not already pass the controller's FileExists. The
        /// parentFolder lookup only validates the parent: AddExisting receives ParentFolderPath
        /// exactly as given, blank included. FileName in the result is the last path segment of
        /// FilePath.
        /// </summary>
        [McpTool(isUserFacing: true, ProducesOutput = false)]
        public Task<McpToolResponse> AddMultipleExistingFiles(ExistingFileRequest[] fileRequests)
        {
            try
            {
                if (fileRequests.Length == 0)
                {
                    return Task.FromResult(BuildErrorResponse("No file requests provided"));
                }

                var project = Project.Current;
                if (project == null)
                {
                    return Task.FromResult(BuildErrorResponse("Project is not open. Please open the project to use this tool."));
                }

                var results = new List<object>();
                var successfulItems = new List<string>();
                var errors = new List<object>();

                foreach (var fileRequest in fileRequests)
                {
                    try
                    {
                        if (string.IsNullOrWhiteSpace(fileRequest.FilePath))
                        {
                            errors.Add(new
                            {
                                FilePath = fileRequest.FilePath,
                                ParentFolderPath = fileRequest.ParentFolderPath,
                                Status = "Failed",
                                ErrorType = "EmptyFilePath",
                                Message = "File path cannot be empty"
                            });
                            continue;
                        }

                        // Check if the file exists on file system
                        if (!FilePath.FileExists(fileRequest.FilePath))
                        {
                            errors.Add(new
                            {
                                FilePath = fileRequest.FilePath,
                                ParentFolderPath = fileRequest.ParentFolderPath,
                                Status = "Failed",
                                ErrorType = "FileNotFound",
                                Message = "File does not exist on the file system"
                            });
                            continue;
                        }

                        // Determine parent folder
                        ProjectItemFolder parentFolder;
                        if (string.IsNullOrWhiteSpace(fileRequest.ParentFolderPath))
                        {
                            parentFolder = project.TopFolder;
                        }
                        else
                        {
                            parentFolder = project.FindItem(fileRequest.ParentFolderPath) as ProjectItemFolder;
                            if (parentFolder == null)
                            {
                                errors.Add(new
                                {
                                    FilePath = fileRequest.FilePath,
                                    ParentFolderPath = fileRequest.ParentFolderPath,
                                    Status = "Failed",
                                    ErrorType = "ParentFolderNotFound",
                                    Message = "Parent folder does not exist in the project"
                                });
                                continue;
                            }
                        }

                        // Check if file already exists in the project
                        if (ProjectController.FileExists(fileRequest.FilePath))
                        {
                            errors.Add(new
                            {
                                FilePath = fileRequest.FilePath,
                                ParentFolderPath = fileRequest.ParentFolderPath,
                                Status = "Failed",
                                ErrorType = "FileAlreadyExists",
                                Message = "File is already added to the project"
                            });
                            continue;
                        }

                        // Add the existing file to the project
                        ProjectController.AddExisting(string.Empty, fileRequest.ParentFolderPath, new[] { fileRequest.FilePath }, true, true);

                        successfulItems.Add(fileRequest.FilePath);
                        results.Add(new
                        {
                            FilePath = fileRequest.FilePath,
                            ParentFolderPath = fileRequest.ParentFolderPath,
                            FileName = FilePath.GetFileName(fileRequest.FilePath),
                            Status = "Success"
                        });
                    }
                    catch (Exception ex)
                    {
                        errors.Add(new
                        {
                            FilePath = fileRequest.FilePath,
                            ParentFolderPath = fileRequest.ParentFolderPath,
                            Status = "Failed",
                            ErrorType = "SystemError",
                            Message = ex.Message,
                            StackTrace = ex.ToString()
                        });
                        results.Add(new
                        {
                            FilePath = fileRequest.FilePath,
                            ParentFolderPath = fileRequest.ParentFolderPath,
                            Status = "Failed",
                            ErrorType = "SystemError",
                            Message = ex.Message,
                            StackTrace = ex.ToString()
                        });
                    }
                }

                var finalResult = new
                {
                    TotalProcessed = fileRequests.Length,
                    Succeeded = successfulItems.Count,
                    Failed = errors.Count,
                    Results = results.ToArray(),
                    Summary = new
                    {
                        Operation = "AddMultipleExistingFiles",
                        TotalItems = fileRequests.Length,
                        SuccessRate = fileRequests.Length > 0 ? (double)successfulItems.Count / fileRequests.Length * 100 : 0,
                        Message = $"Processed {fileRequests.Length} files: {successfulItems.Count} succeeded, {errors.Count} failed"
                    }
                };

                return Task.FromResult(new McpToolResponse
                {
                    Success = true,
                    Result = finalResult
                });
            }
            catch (Exception ex)
            {
                return Task.FromResult(new McpToolResponse
                {
                    Success = true,
                    Result = new
                    {
                        Status = "Failed",
                        ErrorType = "BatchOperationError",
                        Message = ex.Message,
                        StackTrace = ex.ToString(),
                        TotalItems = fileRequests.Length,
                        Summary = new
                        {
                            Operation = "AddMultipleExistingFiles",
                            TotalItems = 0,
                            SuccessRate = 0,
                            Message = "Batch operation failed due to system error"
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Deletes files or folders found by FindItem, with one modal confirmation per item that
        /// names its type and name. Folder items are called "directory" and anything else "file".
        /// Only a Yes answer reaches ProjectController.Delete; any other answer records the item as
        /// skipped and lists it as Cancelled. Errors and cancellations do not stop the loop, so
        /// later items are still asked about.
        /// </summary>
        [McpTool(isUserFacing: true, ProducesOutput = false)]
        public Task<McpToolResponse> DeleteMultipleItems(string[] itemPaths)
        {
            try
            {
                if (itemPaths.Length == 0)
                {
                    return Task.FromResult(BuildErrorResponse("No item paths provided"));
                }

                var project = Project.Current;
                if (project == null)
                {
                    return Task.FromResult(BuildErrorResponse("Project is not open. Please open the project to use this tool."));
                }

                var results = new List<object>();
                var successfulItems = new List<string>();
                var errors = new List<object>();
                var skippedItems = new List<string>();

                foreach (var itemPath in itemPaths)
                {
                    try
                    {
                        // Blank paths are errors here, not skips, so Skipped counts only
                        // cancellations.
                        if (string.IsNullOrWhiteSpace(itemPath))
                        {
                            errors.Add(new
                            {
                                ItemPath = itemPath,
                                Status = "Failed",
                                ErrorType = "EmptyItemPath",
                                Message = "Item path cannot be empty"
                            });
                            continue;
                        }

                        // The found item supplies the prompt's name and the directory-or-file
                        // label, while the delete itself is requested by the original path.
                        var item = project.FindItem(itemPath);
                        if (item == null)
                        {
                            errors.Add(new
                            {
                                ItemPath = itemPath,
                                Status = "Failed",
                                ErrorType = "ItemNotFound",
                                Message = "Item does not exist in the project"
                            });
                            continue;
                        }

                        var itemType = item is ProjectItemFolder ? "directory" : "file";

                        MessageBoxResult result = InfoBoxWPF.ShowYesNo(Application.Current.MainWindow, $"Are you sure you want to delete the {itemType} '{item.Name}'?");

                        if (result != MessageBoxResult.Yes)
                        {
                            skippedItems.Add(itemPath);
                            results.Add(new
                            {
                                ItemPath = itemPath,
                                FileName = item.Name,
                                ItemType = itemType,
                                Status = "Cancelled",
                                Message = $"Deletion of {itemType} cancelled by user"
                            });
                            continue;
                        }

                        // Delete the item
                        ProjectController.Delete(itemPath, true);

                        successfulItems.Add(itemPath);
                        results.Add(new
                        {
                            ItemPath = itemPath,
                            FileName = item.Name,
                            ItemType = itemType,
                            Status = "Success",
                            Message = $"{itemType} deleted successfully"
                        });
                    }
                    catch (Exception ex)
                    {
                        errors.Add(new
                        {
                            ItemPath = itemPath,
                            Status = "Failed",
                            ErrorType = "SystemError",
                            Message = ex.Message,
                            StackTrace = ex.ToString()
                        });
                        results.Add(new
                        {
                            ItemPath = itemPath,
                            Status = "Failed",
                            ErrorType = "SystemError",
                            Message = ex.Message,
                            StackTrace = ex.ToString()
                        });
                    }
                }

                // Example: A deleted, B declined and C not found give Succeeded 1, Failed 1,
                // Skipped 1 and SuccessRate about 33.33. The message reports skipped items as
                // cancelled.
                var finalResult = new
                {
                    TotalProcessed = itemPaths.Length,
                    Succeeded = successfulItems.Count,
                    Failed = errors.Count,
                    Skipped = skippedItems.Count,
                    Results = results.ToArray(),
                    Summary = new
                    {
                        Operation = "DeleteMultipleItems",
                        TotalItems = itemPaths.Length,
                        SuccessRate = itemPaths.Length > 0 ? (double)successfulItems.Count / itemPaths.Length * 100 : 0,
                        Message = $"Processed {itemPaths.Length} items: {successfulItems.Count} succeeded, {errors.Count} failed, {skippedItems.Count} cancelled"
                    }
                };

                return Task.FromResult(new McpToolResponse
                {
                    Success = true,
                    Result = finalResult
                });
            }
            catch (Exception ex)
            {
                return Task.FromResult(new McpToolResponse
                {
                    Success = true,
                    Result = new
                    {
                        Status = "Failed",
                        ErrorType = "BatchOperationError",
                        Message = ex.Message,
                        StackTrace = ex.ToString(),
                        TotalItems = itemPaths.Length,
                        Summary = new
                        {
                            Operation = "DeleteMultipleItems",
                            TotalItems = 0,
                            SuccessRate = 0,
                            Message = "Batch operation failed due to system error"
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Calls EditCopy once per item found in the project, in array order. Missing or blank
        /// paths are recorded as failures and not copied. The summary message tells the caller that
        /// only the last copied item will be available for pasting, so a paste after this call
        /// works with that one item.
        /// </summary>
        [McpTool(isUserFacing: true, ProducesOutput = false)]
        public Task<McpToolResponse> CopyMultipleItems(string[] itemPaths)
        {
            try
            {
                if (itemPaths.Length == 0)
                {
                    return Task.FromResult(BuildErrorResponse("No item paths provided"));
                }

                var project = Project.Current;
                if (project == null)
                {
                    return Task.FromResult(BuildErrorResponse("Project is not open. Please open the project to use this tool."));
                }

                // operationData plays the role that results has in the other batch tools and is
                // returned as Results.
                var operationData = new List<object>();
                var successfulItems = new List<string>();
                var errors = new List<object>();

                foreach (var itemPath in itemPaths)
                {
                    try
                    {
                        if (string.IsNullOrWhiteSpace(itemPath))
                        {
                            errors.Add(new
                            {
                                ItemPath = itemPath,
                                Status = "Failed",
                                ErrorType = "EmptyItemPath",
                                Message = "Item path cannot be empty"
                            });
                            continue;
                        }

                        var item = project.FindItem(itemPath);
                        if (item == null)
                        {
                            errors.Add(new
                            {
                                ItemPath = itemPath,
                                Status = "Failed",
                                ErrorType = "ItemNotFound",
                                Message = "Item does not exist in the project"
                            });
                            continue;
                        }

                        // EditCopy runs only after FindItem has confirmed the item. The success
                        // entry is added after the call, so an exception from EditCopy leaves only
                        // the SystemError entries.
                        ProjectController.EditCopy(itemPath);

                        var itemType = item is ProjectItemFolder ? "directory" : "file";
                        successfulItems.Add(itemPath);
                        operationData.Add(new
                        {
                            ItemPath = itemPath,
                            FileName = item.Name,
                            ItemType = itemType,
                            Status = "Success",
                            Message = $"{itemType} copied to clipboard successfully"
                        });
                    }
                    catch (Exception ex)
                    {
                        errors.Add(new
                        {
                            ItemPath = itemPath,
                            Status = "Failed",
                            ErrorType = "SystemError",
                            Message = ex.Message,
                            StackTrace = ex.ToString()
                        });
                        operationData.Add(new
                        {
                            ItemPath = itemPath,
                            Status = "Failed",
                            ErrorType = "SystemError",
                            Message = ex.Message,
                            StackTrace = ex.ToString()
                        });
                    }
                }

                var finalResult = new
                {
                    TotalProcessed = itemPaths.Length,
                    Succeeded = successfulItems.Count,
                    Failed = errors.Count,
                    Results = operationData.ToArray(),
                    Summary = new
                    {
                        Operation = "CopyMultipleItems",
                        TotalItems = itemPaths.Length,
                        SuccessRate = itemPaths.Length > 0 ? (double)successfulItems.Count / itemPaths.Length * 100 : 0,
                        Message = $"Processed {itemPaths.Length} items: {successfulItems.Count} succeeded, {errors.Count} failed. Note: Only the last copied item will be available for pasting."
                    }
                };

                return Task.FromResult(new McpToolResponse
                {
                    Success = true,
                    Result = finalResult
                });
            }
            catch (Exception ex)
            {
                return Task.FromResult(new McpToolResponse
                {
                    Success = true,
                    Result = new
                    {
                        Status = "Failed",
                        ErrorType = "BatchOperationError",
                        Message = ex.Message,
                        StackTrace = ex.ToString(),
                        TotalItems = itemPaths.Length,
                        Summary = new
                        {
                            Operation = "CopyMultipleItems",
                            TotalItems = 0,
                            SuccessRate = 0,
                            Message = "Batch operation failed due to system error"
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Mirrors CopyMultipleItems step for step but calls EditCut. Its summary likewise warns
        /// that only the last cut item is available for pasting, which PasteToSingleDestination
        /// then uses.
        /// </summary>
        [McpTool(isUserFacing: true, ProducesOutput = false)]
        public Task<McpToolResponse> CutMultipleItems(string[] itemPaths)
        {
            try
            {
                if (itemPaths.Length == 0)
                {
                    return Task.FromResult(BuildErrorResponse("No item paths provided"));
                }

                var project = Project.Current;
                if (project == null)
                {
                    return Task.FromResult(BuildErrorResponse("Project is not open. Please open the project to use this tool."));
                }

                var operationData = new List<object>();
                var successfulItems = new List<string>();
                var errors = new List<object>();

                foreach (var itemPath in itemPaths)
                {
                    try
                    {
                        if (string.IsNullOrWhiteSpace(itemPath))
                        {
                            errors.Add(new
                            {
                                ItemPath = itemPath,
                                Status = "Failed",
                                ErrorType = "EmptyItemPath",
                                Message = "Item path cannot be empty"
                            });
                            continue;
                        }

                        var item = project.FindItem(itemPath);
                        if (item == null)
                        {
                            errors.Add(new
                            {
                                ItemPath = itemPath,
                                Status = "Failed",
                                ErrorType = "ItemNotFound",
                                Message = "Item does not exist in the project"
                            });
                            continue;
                        }

                        ProjectController.EditCut(itemPath);

                        var itemType = item is ProjectItemFolder ? "directory" : "file";
                        successfulItems.Add(itemPath);
                        operationData.Add(new
                        {
                            ItemPath = itemPath,
                            FileName = item.Name,
                            ItemType = itemType,
                            Status = "Success",
                            Message = $"{itemType} cut to clipboard successfully"
                        });
                    }
                    catch (Exception ex)
                    {
                        errors.Add(new
                        {
                            ItemPath = itemPath,
                            Status = "Failed",
                            ErrorType = "SystemError",
                            Message = ex.Message,
                            StackTrace = ex.ToString()
                        });
                        operationData.Add(new
                        {
                            ItemPath = itemPath,
                            Status = "Failed",
                            ErrorType = "SystemError",
                            Message = ex.Message,
                            StackTrace = ex.ToString()
                        });
                    }
                }

                var finalResult = new
                {
                    TotalProcessed = itemPaths.Length,
                    Succeeded = successfulItems.Count,
                    Failed = errors.Count,
                    Results = operationData.ToArray(),
                    Summary = new
                    {
                        Operation = "CutMultipleItems",
                        TotalItems = itemPaths.Length,
                        SuccessRate = itemPaths.Length > 0 ? (double)successfulItems.Count / itemPaths.Length * 100 : 0,
                        Message = $"Processed {itemPaths.Length} items: {successfulItems.Count} succeeded, {errors.Count} failed. Note: Only the last cut item will be available for pasting."
                    }
                };

                return Task.FromResult(new McpToolResponse
                {
                    Success = true,
                    Result = finalResult
                });
            }
            catch (Exception ex)
            {
                return Task.FromResult(new McpToolResponse
                {
                    Success = true,
                    Result = new
                    {
                        Status = "Failed",
                        ErrorType = "BatchOperationError",
                        Message = ex.Message,
                        StackTrace = ex.ToString(),
                        TotalItems = itemPaths.Length,
                        Summary = new
                        {
                            Operation = "CutMultipleItems",
                            TotalItems = 0,
                            SuccessRate = 0,
                            Message = "Batch operation failed due to system error"
                        }
                    }
                });
            }
        }

        /// <summary>
        /// The only tool here that awaits, because EditPaste is awaited. Before pasting it checks:
        /// a non-blank destination, an open project, a destination that resolves to a folder item,
        /// and CanPaste for that destination. The success Summary holds the fixed values TotalItems
        /// 1 and SuccessRate 100.
        /// </summary>
        [McpTool(isUserFacing: true, ProducesOutput = false)]
        public async Task<McpToolResponse> PasteToSingleDestination(string destinationFolderPath)
        {
            try
            {
                // Because the method is async, each early BuildErrorResponse return is wrapped
                // into the task by the compiler-generated state machine instead of by
                // Task.FromResult.
                if (string.IsNullOrWhiteSpace(destinationFolderPath))
                {
                    return BuildErrorResponse("Destination folder path cannot be empty");
                }

                var project = Project.Current;
                if (project == null)
                {
                    return BuildErrorResponse("Project is not open. Please open the project to use this tool.");
                }

                // The destination has to be a folder item; a path naming a file yields null
                // through the as-cast and is refused with the path in the message.
                var destinationFolder = project.FindItem(destinationFolderPath) as ProjectItemFolder;
                if (destinationFolder == null)
                {
                    return BuildErrorResponse($"Destination folder does not exist in the project: {destinationFolderPath}");
                }

                // Check if paste is available
                if (!ProjectController.CanPaste(destinationFolderPath))
                {
                    return BuildErrorResponse("No valid project item found in clipboard. Use CopyMultipleItems or CutMultipleItems first.");
                }

                // Perform paste operation
                await ProjectController.EditPaste(destinationFolderPath);

                var resultData = new
                {
                    DestinationPath = destinationFolderPath,
                    Status = "Success",
                    Message = $"Item pasted successfully to single destination",
                    Summary = new
                    {
                        Operation = "PasteToSingleDestination",
                        TotalItems = 1,
                        SuccessRate = 100,
                        Message = $"Item successfully pasted to the specified directory"
                    }
                };

                return new McpToolResponse
                {
                    Success = true,
                    Result = resultData
                };
            }
            catch (Exception ex)
            {
                // Unlike the batch tools, this catch sets Success false and fills ErrorMessage,
                // while Result still carries the detailed PasteOperationError object.
                return new McpToolResponse
                {
                    Success = false,
                    ErrorMessage = ex.Message,
                    Result = new
                    {
                        Status = "Failed",
                        ErrorType = "PasteOperationError",
                        Message = ex.Message,
                        StackTrace = ex.ToString(),
                        Summary = new
                        {
                            Operation = "PasteToSingleDestination",
                            TotalItems = 0,
                            SuccessRate = 0,
                            Message = "Paste operation failed due to system error"
                        }
                    }
                };
            }
        }

        /// <summary>
        /// Renames each item found by FindItem after checking that nothing else in its parent
        /// already uses NewName, ignoring case. Items with no Parent skip that check and go
        /// straight to Rename. Blank ItemPath is tested before blank NewName, so a request with
        /// both blank reports only EmptyItemPath.
        /// </summary>
        [McpTool(isUserFacing: true, ProducesOutput = false)]
        public Task<McpToolResponse> RenameMultipleItems(RenameRequest[] renameRequests)
        {
            try
            {
                if (renameRequests.Length == 0)
                {
                    return Task.FromResult(BuildErrorResponse("No rename requests provided"));
                }

                var project = Project.Current;
                if (project == null)
                {
                    return Task.FromResult(BuildErrorResponse("Project is not open. Please open the project to use this tool."));
                }

                var results = new List<object>();
                var successfulItems = new List<string>();
                var errors = new List<object>();

                foreach (var renameRequest in renameRequests)
                {
                    try
                    {
                        if (string.IsNullOrWhiteSpace(renameRequest.ItemPath))
                        {
                            errors.Add(new
                            {
                                ItemPath = renameRequest.ItemPath,
                                NewName = renameRequest.NewName,
                                Status = "Failed",
                                ErrorType = "EmptyItemPath",
                                Message = "Item path cannot be empty"
                            });
                            continue;
                        }

                        if (string.IsNullOrWhiteSpace(renameRequest.NewName))
                        {
                            errors.Add(new
                            {
                                ItemPath = renameRequest.ItemPath,
                                NewName = renameRequest.NewName,
                                Status = "Failed",
                                ErrorType = "EmptyNewName",
                                Message = "New name cannot be empty"
                            });
                            continue;
                        }

                        var item = project.FindItem(renameRequest.ItemPath);
                        if (item == null)
                        {
                            errors.Add(new
                            {
                                ItemPath = renameRequest.ItemPath,
                                NewName = renameRequest.NewName,
                                Status = "Failed",
                                ErrorType = "ItemNotFound",
                                Message = "Item does not exist in the project"
                            });
                            continue;
                        }

                        // Check for duplicate names in the same parent folder
                        var parentFolder = item.Parent;
                        if (parentFolder != null)
                        {
                            // The sibling set is the parent's GetAllFolders joined with its
                            // Members, both cast to ProjectItem. Any name equal to NewName,
                            // ignoring case, stops this rename as DuplicateName.
                            var existingItems = parentFolder.GetAllFolders().Cast<ProjectItem>()
                                .Concat(parentFolder.Members.Cast<ProjectItem>());

                            var duplicateName = existingItems.Any(existingItem => 
                                existingItem.Name.Equals(renameRequest.NewName, StringComparison.OrdinalIgnoreCase));

                            if (duplicateName)
                            {
                                errors.Add(new
                                {
                                    ItemPath = renameRequest.ItemPath,
                                    NewName = renameRequest.NewName,
                                    Status = "Failed",
                                    ErrorType = "DuplicateName",
                                    Message = "An item with this name already exists in the same folder"
                                });
                                continue;
                            }
                        }

                        // Store old name for tracking
                        var oldName = item.Name;
                        var itemType = item is ProjectItemFolder ? "directory" : "file";

                        // Rename the item
                        string newName = renameRequest.NewName;

                        // newName starts as the requested name and is passed by ref. After the
                        // call it holds whatever value Rename left in it, and that value is what
                        // the success entry reports as NewName.
                        ProjectController.Rename(renameRequest.ItemPath, ref newName);

                        successfulItems.Add(renameRequest.ItemPath);
                        results.Add(new
                        {
                            ItemPath = renameRequest.ItemPath,
                            OldName = oldName,
                            NewName = newName,
                            ItemType = itemType,
                            Status = "Success",
                            Message = $"{itemType} renamed successfully from '{oldName}' to '{newName}'"
                        });
                    }
                    catch (Exception ex)
                    {
                        errors.Add(new
                        {
                            ItemPath = renameRequest.ItemPath,
                            NewName = renameRequest.NewName,
                            Status = "Failed",
                            ErrorType = "SystemError",
                            Message = ex.Message,
                            StackTrace = ex.ToString()
                        });
                        results.Add(new
                        {
                            ItemPath = renameRequest.ItemPath,
                            NewName = renameRequest.NewName,
                            Status = "Failed",
                            ErrorType = "SystemError",
                            Message = ex.Message,
                            StackTrace = ex.ToString()
                        });
                    }
                }

                var finalResult = new
                {
                    TotalProcessed = renameRequests.Length,
                    Succeeded = successfulItems.Count,
                    Failed = errors.Count,
                    Results = results.ToArray(),
                    Summary = new
                    {
                        Operation = "RenameMultipleItems",
                        TotalItems = renameRequests.Length,
                        SuccessRate = renameRequests.Length > 0 ? (double)successfulItems.Count / renameRequests.Length * 100 : 0,
                        Message = $"Processed {renameRequests.Length} items: {successfulItems.Count} succeeded, {errors.Count} failed"
                    }
                };

                return Task.FromResult(new McpToolResponse
                {
                    Success = true,
                    Result = finalResult
                });
            }
            catch (Exception ex)
            {
                return Task.FromResult(new McpToolResponse
                {
                    Success = true,
                    Result = new
                    {
                        Status = "Failed",
                        ErrorType = "BatchOperationError",
                        Message = ex.Message,
                        StackTrace = ex.ToString(),
                        Summary = new
                        {
                            Operation = "RenameMultipleItems",
                            TotalItems = renameRequests.Length,
                            SuccessRate = 0,
                            Message = "Batch operation failed due to system error"
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Creates a Dp document named from fileName, with any extension stripped, either in the
        /// project directory or in folderName beneath it. It writes the document through
        /// DataprepPersister, adds it to the project and opens it. With the defaults, a unique Dp
        /// name based on "Dataprep" is created directly next to the project file.
        /// </summary>
        [McpTool(isUserFacing: true, ProducesOutput = false)]
        public Task<McpToolResponse> CreateDataprepDocument(string fileName = "Dataprep", string folderName = null)
        {
            try
            {
                // Throws a CPException when no project is open; the catch turns that into the
                // error response.
                ValidateProjectIsOpened();

                // Stripping the extension first lets "Sales.Dp" and "Sales" both become the base
                // name "Sales" before GetUniqueFileName derives the final name for type Dp.
                fileName = FilePath.GetFileNameWithoutExtension(fileName);
                var projectPath = FilePath.GetDirectoryName(ProjectController.CurrentProjectPath);

                // The returned name becomes the last part of filePath, so it must carry the Dp
                // extension. AddNewDocumentToProject compares the type of filePath with
                // FileType.Dp and throws on a mismatch.
                fileName = FilePath.GetUniqueFileName(FilePath.Combine(projectPath, folderName), fileName, FileType.Dp);

                var filePath = string.IsNullOrEmpty(folderName)
                               ? FilePath.Combine(projectPath, fileName)
                               : FilePath.Combine(projectPath, folderName, fileName);

                // The file is created on disk before it is registered, because
                // AddNewDocumentToProject adds an existing file. OpenFile runs only after
                // registration has returned without throwing.
                var dataprepPersister = new DataprepPersister();
                dataprepPersister.CreateAndSaveInstance(filePath);

                AddNewDocumentToProject(filePath, FileType.Dp);
                ProjectController.OpenFile(filePath);

                return Task.FromResult(BuildSuccessResponse($"Dataprep document created successfully at: {filePath}"));
            }
            catch (Exception ex)
            {
                return Task.FromResult(BuildErrorResponse(ex));
            }
        }

        /// <summary>
        /// Opens a Dp document that belongs to the open project. The path is rebuilt from the
        /// common root of the project directory and filePath, plus filePath's path relative to that
        /// root. When the two share no root, the project directory is used as the root. The rebuilt
        /// path has to pass the controller's FileExists, or a CPException asks for the exact
        /// relative name.
        /// </summary>
        [McpTool(isUserFacing: true, ProducesOutput = false)]
        public Task<McpToolResponse> OpenDataprepFromProject(string filePath)
        {
            try
            {
                ValidateProjectIsOpened();

                if (string.IsNullOrWhiteSpace(filePath))
                {
                    throw new CPException($"Provided FilePath: {filePath} cannot be empty.");
                }

                // The comparison uses string inequality, which is ordinal and case-sensitive,
                // against exactly ".Dp".
                if (FilePath.GetFileExtension(filePath) != ".Dp")
                {
                    throw new CPException("Only files with .Dp extension are supported in this MCP");
                }

                var projectPath = FilePath.GetDirectoryName(ProjectController.CurrentProjectPath);

                var rootDirectory = FilePath.GetCommonRootDirectory(projectPath, filePath);
                var filePathRoot = string.IsNullOrWhiteSpace(rootDirectory) ? projectPath : rootDirectory;
                // relativeFilePath is filePath expressed relative to filePathRoot; it is joined
                // back onto that root below to form the path that is checked and opened.
                var relativeFilePath = FilePath.GetRelativePath(filePath, filePathRoot);

                var filePathToOpen = FilePath.Combine(filePathRoot, relativeFilePath);

                // The check runs on the rebuilt path, and the exception message carries that path
                // to the caller through BuildErrorResponse(ex).
                if (!ProjectController.FileExists(filePathToOpen))
                {
                    throw new CPException($"FilePath: {filePathToOpen} does not exist in the currently opened project. Please provide exact relative filename for opening the dataprep document.");
                }

                ProjectController.OpenFile(filePathToOpen);

                return Task.FromResult(BuildSuccessResponse($"Dataprep document has been opened successfully: {filePathToOpen}"));
            }
            catch (Exception ex)
            {
                return Task.FromResult(BuildErrorResponse(ex));
            }
        }

        /// <summary>
        /// Registers a file that already exists on disk. It first requires the path's file type to
        /// match documentType and throws a plain Exception otherwise. A file directly in the
        /// project directory is added with a null folder name. A file in a subdirectory passes that
        /// directory's folder name from GetFolderName; for example, "&lt;project
        /// dir&gt;/Preps/Sales.Dp" gives "Preps".
        /// </summary>
        private void AddNewDocumentToProject(string filePath, FileType documentType)
        {
            var fileExtensionType = FilePath.GetFileType(filePath);

            if (fileExtensionType != documentType)
            {
                throw new Exception($"Extension for document is <{documentType}> but the provided file path was <{fileExtensionType}>");
            }

            var directoryPath = FilePath.GetDirectoryName(filePath);

            string directoryName = null;

            // Plain string inequality decides the root case, so the two directory strings must be
            // written identically for the file to be treated as sitting in the project root.
            if (FilePath.GetDirectoryName(ProjectController.CurrentProjectPath) != directoryPath)
            {
                directoryName = FilePath.GetFolderName(directoryPath);
            }

            ProjectController.AddExisting(directoryPath, directoryName, new string[] { filePath }, true, true);
        }

        private bool IsFolderPartOfProject(string folderPath)
        {
            try
            {
                return ProjectController?.FolderExists(folderPath) ?? false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Throws a CPException with NoProjectOpenError when the controller's CurrentProjectPath is
        /// null, empty or whitespace. Reading ProjectController can throw the missing-controller
        /// CPException before that. Callers rely on the throw reaching their own catch, which turns
        /// it into an error response.
        /// </summary>
        private void ValidateProjectIsOpened()
        {
            if (string.IsNullOrWhiteSpace(ProjectController.CurrentProjectPath))
            {
                throw new CPException(NoProjectOpenError);
            }
        }
    }
}
