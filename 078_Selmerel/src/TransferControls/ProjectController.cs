/*
 * Keeps the one project that is open in the IDE and carries out every change to its item tree:
 * opening, reloading, creating and closing project files; adding, copying, pasting, moving,
 * renaming, excluding and deleting items; and generating shared connection documents. Most edits
 * follow one pattern: change the in-memory ProjectItem tree, ask the Watchers through a Raise
 * method, undo the change if they refuse, and otherwise call SaveProjectSilently and Refresh.
 * Shared state includes the current Project, ProjectFilePath, the ProjectLoading flag, the
 * FileMonitor watching the project file and the IsSaving guard. Opening loads the new project
 * before closing the old one, then restores its open documents, starts the monitor and enables
 * search. Work that touches the tree view is sent to its dispatcher.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Xml.Serialization;
using Selmerel.AI.Tools;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Core.Files;
using Selmerel.DataContracts;
using Selmerel.DataContracts.Rest_Api;
using Selmerel.DataContracts.Server;
using Selmerel.DataModel;
using Selmerel.DataTransfer;
using Selmerel.DataTransfer.REST;
using Selmerel.FullTextSearch;
using Selmerel.IDE;
using static Selmerel.Localization.Localizable;
using Selmerel.QueryEditor;
using Selmerel.QueryEditor.Services.Versioning;
using Selmerel.Scheduler;
using Selmerel.TransferFlowUI;
using Selmerel.TransferFlowUI.Atl;
using Selmerel.TransferFlowUI.TextReport.AutoLayoutAI;
using Selmerel.Persistence;
using Selmerel.Transfer;
using Selmerel.Versioning;
using Selmerel.Transfer.AiAgent;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Rest;
using Selmerel.Transfer.Server;
using Selmerel.UserInterface.Factory;
using Selmerel.WindowsControls;
using MessageBox = System.Windows.MessageBox;
using System;
using System.IO;

namespace Selmerel.TransferControls
{
    public partial class ProjectController : IProjectController
    {
        /// <summary>
        /// Backs Instance. The first read of Instance creates it, and later reads return the same
        /// object.
        /// </summary>
        private static ProjectController _Instance;
        /// <summary>
        /// Backing value for ProjectObserversAutoSaveEnabled. The property setter also pushes the
        /// inverse value into every watcher's SuspendAutoSave.
        /// </summary>
        private bool _ProjectObserversAutoSaveEnabled = true;

        /// <summary>
        /// Archive built lazily by GetArchive. Assigning Project clears it so the next call builds
        /// one for the new project. Refresh invalidates its connection-info cache when it is a
        /// LorlaviaArchive.
        /// </summary>
        private IArchive _archive;

        /// <summary>
        /// The open project, or null when none is open. Almost every method starts by checking this
        /// through the Project property.
        /// </summary>
        private Project _Project;

        // Property to access controls in the Project Explorer
        private ProjectControlWPF _projectControl;

        /// <summary>
        /// Explicit project file path. When it is null, the ProjectFilePath getter falls back to
        /// Project.Name.
        /// </summary>
        private string _ProjectFilePath;

        /// <summary>
        /// Cached tree control. The ProjectTree property fills it from the ProjectExplorer dockable
        /// window the first time that window yields one.
        /// </summary>
        private ProjectTreeWPF _ProjectTree;

        /// <summary>
        /// Watches the project file for outside changes. SetupMonitor replaces it, and
        /// SaveProjectSilently disables it while writing so the controller's own save does not
        /// raise the reload prompt.
        /// </summary>
        private FileMonitor FileMonitor;

        /// <summary>
        /// Re-entrancy guard for SaveProjectSilently. While it is set, further save calls, for
        /// example from observers reacting to a save, return without writing.
        /// </summary>
        private bool IsSaving;

        /// <summary>
        /// Observers told of every project change. Added, Deleted, Renamed and Moved return false
        /// to veto, and the caller then rolls the tree back.
        /// </summary>
        public ProjectObserverList Watchers { get; } = new ProjectObserverList();

        /// <summary>
        /// Registers the built-in watchers, publishes this controller to the IDE manager and
        /// subscribes to document selection and saving, so the tree follows the active document.
        /// Only Instance or a derived class can construct it.
        /// </summary>
        protected ProjectController()
        {
            // Runs before the IDE subscriptions. The tree observer receives whatever ProjectTree
            // yields at this moment, which may be null if the explorer window is not available
            // yet.
            AddWatchers();
            IdeManager.Instance.ProjectController = this;
            IdeManager.Instance.SelectedDocumentChanged += Instance_SelectedDocumentChanged;
            IdeManager.Instance.DocumentSaving += Instance_DocumentSaving;
        }

        /// <summary>
        /// Returns the cached controller, or creates it on first use. Creating it runs the
        /// constructor's registrations and subscriptions exactly once per stored instance.
        /// </summary>
        public static ProjectController Instance
        {
            get
            {
                if (_Instance != null)
                {
                    return _Instance;
                }

                _Instance = new ProjectController();

                return _Instance;
            }
        }

        // the following read-only property is used so that 
        // after a project has opened,
        // any moves of any files or folders can be disallowed
        // till the complete project has loaded.
        public bool ProjectLoading { get; private set; }

        /// <summary>
        /// Version-control provider. ResolveConflict forwards straight to it, so it must be
        /// assigned before any conflict is resolved.
        /// </summary>
        public Core.Versioning.IVcProvider VcProvider { get; set; }

        public void ResolveConflict(Core.Versioning.VcConflict conflict, Core.Versioning.ConflictAction action) => VcProvider.ResolveConflict(conflict, action);

        /// <summary>
        /// Looks up the explorer tree lazily. A null result is stored as null, so the lookup is
        /// tried again on the next access until the window exists.
        /// </summary>
        private ProjectTreeWPF ProjectTree => _ProjectTree ??= ((ProjectControlWPF)IdeManager.Instance.GetDockableWindowInnerControl(
            "ProjectExplorer"))?.ProjectTree;


        /// <summary>
        /// Looks up the explorer control lazily and keeps the first non-null result. Every
        /// search-toggle method below goes through it.
        /// </summary>
        private ProjectControlWPF ProjectControl =>
            _projectControl ??= (ProjectControlWPF)IdeManager.Instance.GetDockableWindowInnerControl("ProjectExplorer");

        #region IProjectController Members

        /// <summary>
        /// Assigning a project, or null when closing, marks loading, publishes the value to the
        /// global Project.Current and then notifies the watchers.
        /// </summary>
        public Project Project
        {
            get { return _Project; }
            set
            {
                ProjectLoading = true;
                _Project = value;
                Project.Current = value;

                // Watchers are notified on a thread-pool task, so the setter returns before they
                // finish. ProjectLoading stays true until then, and FileMonitor_FilesChanged
                // ignores events while it is set.
                System.Threading.Tasks.Task.Run(() =>
                {
                    try
                    {
                        // Dropping the cached archive here makes the next GetArchive build one
                        // bound to the newly assigned project.
                        _archive = null;
                        Watchers.ProjectChanged(_Project);
                    }
                    finally
                    {
                        // The finally block resets the flag even when a watcher throws, so
                        // file-change handling cannot stay blocked.
                        ProjectLoading = false;
                    }
                    
                });                                                       
            }
        }

        /// <summary>
        /// File types passed to Project.Load and LoadAsync on every open and reload. They decide
        /// which project files can be expanded in the tree.
        /// </summary>
        public FileType[] ExpandableFileTypes { get; set; } = [];

        /// <summary>
        /// The file types the designer has a document template for, offered when adding existing
        /// items to a project.
        /// </summary>
        public static FileType[] SupportedFiles =>
            IdeManager.Instance.DocumentTemplates.Select(template => template.FileType).Distinct().ToArray();

        /// <summary>
        /// The getter falls back to the project's name. The setter also writes the value into
        /// Project.Name, so the two stay equal while a project is open.
        /// </summary>
        public string ProjectFilePath
        {
            get { return _ProjectFilePath ?? Project?.Name; }
            set
            {
                _ProjectFilePath = value;
                if (Project != null)
                {
                    Project.Name = value;
                }
            }
        }

        public bool IsVersionControlled { get; set; }

        /// <summary>
        /// Returns null with no project. Setting the value with no project open is ignored.
        /// </summary>
        public DatabaseInfo ProjectDefaultDbInfo
        {
            get { return Project?.DefualtDbInfo; }
            set 
            { 
                if (Project != null)
                {
                    Project.DefualtDbInfo = value;
                }
            }
        }

        /// <summary>
        /// Builds the archive for the current project with the current tenant's host and caches it
        /// until Project is reassigned. It returns null when no project is open.
        /// </summary>
        public IArchive GetArchive()
        {

            return Project == null ? null : _archive ??= new LorlaviaArchiveProject(Project)
                { Host = JaldaLinContext.GetInstance(TenantContext.TenantName) };
        }

        /// <summary>
        /// Returns null, not an empty sequence, when there is no project or top folder. Each match
        /// is turned into a full physical path with Project.GetPath.
        /// </summary>
        public IEnumerable<SharedResourceFilePath> FindFilesForExtension(string extension)
        {            
            return Project?.TopFolder?.FindFilesForExtension(extension)
                          .Select(item => new SharedResourceFilePath(new FilePath(Project.GetPath(item))));
        }

        /// <summary>
        /// Loads every shared-action file in the project and keeps those whose item data is a
        /// shared database connection. Files listed in the project but missing on disk are skipped,
        /// and an empty list comes back with no project.
        /// </summary>
        public async Task<List<SharedResourceFilePath>> GetAllSharedDbConnectionsAsync()
        {
            var connections = new List<SharedResourceFilePath>();

            if (Project == null)
            {
                return connections;
            }

            foreach (var p in FindFilesForExtension(".sact"))
            {
                if (!await FilePath.FileExistsAsync(p.Path))
                {
                    continue;
                }

                // The property pattern also rejects a null load result and any shared action of a
                // different connection kind.
                if (await new SharedActionPersister().LoadXmlFromFileAsync(p.Path) is SharedAction { ItemData: DataflowItemDataSharedConnection })
                {
                    connections.Add(p);
                }

            }

            return connections;
        }

        /// <summary>
        /// Synchronous counterpart of the scan above that keeps shared actions whose item data is a
        /// data source. Each file is fully loaded to test its type.
        /// </summary>
        public List<SharedResourceFilePath> GetAllSharedActionsWithSource()
        {
            var generated = new List<SharedResourceFilePath>();
            if (Project == null)
            {
                return generated;
            }

            foreach (var item in FindFilesForExtension(FileType.Sact.GetExtention()))
            {

                if (!FilePath.FileExists(item.Path))
                {
                    continue;
                }

                var sharedAction = new SharedActionPersister().LoadXmlFromFile(item.Path);

                if (sharedAction is SharedAction {ItemData: DataflowItemDataSource})
                {
                    generated.Add(item);
                }

            }

            return generated;
        }

        /// <summary>
        /// Collects agent template files that exist on disk. Unlike the shared-action scans, it
        /// does not open the files.
        /// </summary>
        public List<SharedResourceFilePath> GetAllSharedTemplates()
        {
            var generated = new List<SharedResourceFilePath>();
            if (Project == null)
            {
                return generated;
            }

            foreach (var item in FindFilesForExtension(FileType.Agnt.GetExtention()))
            {

                if (!FilePath.FileExists(item.Path))
                {
                    continue;
                }

                generated.Add(item);
            }

            return generated;
        }

        /// <summary>
        /// Creates a shared connection document for the given options in the project's shared
        /// folder. Nothing is written if the folder cannot be obtained or a file with the chosen
        /// name is already in the project.
        /// </summary>
        public void AddSharedAction(SharedConnectionOptions scOptions)
        {
            var dbInfo = scOptions.DbInfo;
            // AddSharedFolder returns the project's remembered shared folder once one is set, so
            // FolderName only matters the first time a shared folder is created.
            var folder =
                AddSharedFolder(
                    string.IsNullOrWhiteSpace(scOptions.FolderName) ? "Shared Connections" : scOptions.FolderName);
            if (string.IsNullOrWhiteSpace(folder))
            {
                return;
            }

            // Derives the name from the database details, or from a template-generated name when
            // there are none, and records it on dbInfo as its SharedConnectionName.
            var actionName = GetDatabaseProviderFileName(folder, dbInfo) ?? "";
            if (dbInfo != null)
            {
                dbInfo.SharedConnectionName = actionName;
            }
            
            // Normalizes the requested file name. For example, "conn" becomes "conn.sact",
            // "conn.sact" is kept, and a null FileName falls back to the derived action name.
            var fileName = scOptions.FileName == null
                ? actionName
                : (scOptions.FileName.EndsWith(FileType.Sact.GetExtention())
                    ? scOptions.FileName
                    : scOptions.FileName + FileType.Sact.GetExtention());
            
            // GetFileLocation returns a physical path only for a file already listed in the
            // project, so an existing entry makes this call stop early.
            var path = GetFileLocation(System.IO.Path.Combine(folder, fileName));
            
            if (((IProjectController)this).FileExists(path))
            {
                return;
            }

            // The action inside the document is named after the file without its extension.
            var action = CreateSharedAction(scOptions, Path.GetFileNameWithoutExtension(actionName));
            AddToProject(folder, fileName, action);
        }
        
        /// <summary>
        /// Creates a shared web connection document for an FTP connection under the key's name. An
        /// empty folder name from AddSharedFolder means there is no project, and nothing is
        /// written.
        /// </summary>
        public void AddFileConnectionInfo(string key, FtpConnectInfo info)
        {
            var extension = FileType.Sact.GetExtention();
            var folder = JaldaLinContext.Client.ProjectController.AddSharedFolder("Shared Connections");
            if (folder == string.Empty)
            {
                return;
            }

            // Only the file name passes through MakeValidName. The action itself keeps the raw key
            // as its name.
            string fileName = Common.MakeValidName(key) + extension;
            var action = CreateSharedAction(info, key);
            AddToProject(folder, fileName, action);
        }

        /// <summary>
        /// Wraps one FTP connection in a new shared action holding a single SharedWebConnection
        /// action. The cast assumes that action type produces web-connection item data, and the
        /// bounds match the other generated connection actions.
        /// </summary>
        private SharedAction CreateSharedAction(FtpConnectInfo connection, string actionName)
        {
            var connectionAction = new FlowDocumentItemAction("SharedWebConnection", actionName);
            ((DataflowItemDataSharedWebConnection)connectionAction.ItemData).WebInfo = connection;
            connectionAction.NodeBounds = new NodeBoundsInfo(new NodeBounds(0, 10, 0, 0));
            
            var scDocument = new SharedAction();
            scDocument.AddAction(connectionAction);

            return scDocument;
        }

        /// <summary>
        /// Resolves the parent by path. A missing or non-folder parent falls back to the top
        /// folder, and with no project nothing is created.
        /// </summary>
        void IProjectController.AddFolder(string folderName, string parentPath, bool refreshBrowser)
        {
            var parentNode = GetProjectItem(parentPath) as ProjectItemFolder ?? Project?.TopFolder;
            if (parentNode != null)
            {
                AddFolder(parentNode, folderName, refreshBrowser);
            }
        }

        /// <summary>
        /// Returns the name of the folder that holds shared connections, creating it under the top
        /// folder if needed. Once Project.SharedFolderName is set, that value is returned whatever
        /// folderName is passed.
        /// </summary>
        public string AddSharedFolder(string folderName, bool refreshBrowser = true)
        {
            if (Project is null)
            {
                return string.Empty;
            }

            if (!string.IsNullOrEmpty(Project.SharedFolderName))
            {
                return Project.SharedFolderName;
            }
            
            // An existing top-level folder with the requested name is reused instead of creating a
            // numbered sibling.
            var expectedPath = FilePath.Combine(Project.GetPath(Project.TopFolder), folderName);
            var folder = (GetProjectItem(expectedPath) as ProjectItemFolder) ??
                         AddFolder(Project.TopFolder, folderName, refreshBrowser);
            // The remembered name is the folder's actual name, which may carry a counter suffix
            // added by GetUniqueDirectoryName.
            Project.SharedFolderName = folder.Name;

            return Project.SharedFolderName;
        }

        /// <summary>
        /// Reserves a unique file name, lists it under the top folder right away and saves the
        /// project. The returned path is under the top folder; folderName only affects which folder
        /// is checked for clashes.
        /// </summary>
        public string GetUniqueFilePathInProject(string folderName, string fileNamePrefix, string fileExtension, string separator = "")
        {
            var fileName = GetUniqueFileName(folderName, fileNamePrefix, fileExtension, separator);

            var filePath = FilePath.Combine(Project?.GetPath(Project.TopFolder), fileName);
            
            // The item is listed before any file exists on disk. The caller's document is expected
            // to save to the returned path.
            Project?.TopFolder.AddMember(new ProjectItemFile{ Name = FilePath.GetFileName(filePath) });
            SaveProjectSilently();
            // give the file name to the document to write as the save path instead of showing the dialog box
            return filePath;
        }

        /// <summary>
        /// Returns a file name, without directory, that no child of the target folder uses. For
        /// example, fileName "Flow", extension ".df" and separator "_" give "Flow.df" if it is
        /// free, otherwise "Flow_1.df", then "Flow_2.df" and so on.
        /// </summary>
        public string GetUniqueFileName(string folderName, string fileName, string fileExtension, string separator = "")
        {
            var parentFolder = Project?.TopFolder;
            if (!string.IsNullOrWhiteSpace(folderName))
            {
                var folderPath = FilePath.Combine(Project?.GetPath(Project.TopFolder), folderName);
                parentFolder = GetProjectItem(folderPath) as ProjectItemFolder;
            }

            string initialFileName = fileName + fileExtension;
            // When folderName cannot be resolved, parentFolder is null, this test succeeds and the
            // unnumbered name is returned without checking anything.
            if (parentFolder?.FindChildItem(initialFileName) == null)
            {
                return initialFileName;
            }
            
            // Cuts the combined name at its last dot so the counter goes before the extension. The
            // name must therefore contain a dot, which the extension normally supplies.
            initialFileName = initialFileName.Substring(0, initialFileName.LastIndexOf(".",
                                                            JaldaLinContext.Comparers
                                                                            .CaseSensitiveStringComparison));
            
            var counter = 1;
            // The post-increment makes the first candidate use 1 and leaves counter at 2 for the
            // loop's next try.
            var finalFileName = $"{initialFileName}{separator}{counter++}";
            
            while (parentFolder.FindChildItem(finalFileName + fileExtension) != null)
            {
                finalFileName = $"{initialFileName}{separator}{counter++}";
            }

            finalFileName += fileExtension;
            
            return finalFileName;
        }

        /// <summary>
        /// Maps a path relative to the project onto the physical path of a listed file. Backslashes
        /// become forward slashes first, so "Shared Connections\a.sact" is looked up as "Shared
        /// Connections/a.sact". It returns null when the path does not name a file.
        /// </summary>
        public string GetFileLocation(string projectFilePath)
        {
            string filePath = projectFilePath.Replace("\\", "/");

            if (!(Project?.FindItemForRelativePath(filePath) is ProjectItemFile item))
            {
                return null;
            }

            return Project.GetPath(item);
        }

        /// <summary>
        /// Folder counterpart of GetFileLocation. It returns null when the relative path does not
        /// resolve to a folder item.
        /// </summary>
        public string GetFolderLocation(string projectFolderPath)
        {
            string filePath = projectFolderPath.Replace("\\", "/");

            if (!(Project?.FindItemForRelativePath(filePath) is ProjectItemFolder item))
            {
                return null;
            }

            return Project.GetPath(item);
        }

        /// <summary>
        /// Copies a file from disk into a project folder and lists it there. The folder is created
        /// in the project when it is missing, and replaceIfExists overwrites an already listed file
        /// in place.
        /// </summary>
        void IProjectController.AddFile(string filePathOnFileSystem,
            string parentFolder,
            bool replaceIfExists,
            string folderPath,
            bool refreshBrowser, bool reloadProject = true)
        {
            if (Project == null)
                return;

            if (!string.IsNullOrWhiteSpace(parentFolder))
            {
                // A physical parent path is made relative so that it can be combined with either
                // the project directory or the explicit folderPath.
                parentFolder = Project.GetRelativePath(parentFolder);
            }

            var parentPhysicalPath = string.IsNullOrEmpty(folderPath)
                ? FilePath.Combine(Project.GetPath(Project.TopFolder), parentFolder)
                : FilePath.Combine(folderPath, parentFolder);

            // An empty parent means the top folder. An unknown one is created directly under the
            // top folder by AddFolder, which may give it a counter suffix if the name is taken.
            ProjectItemFolder container = string.IsNullOrWhiteSpace(parentFolder)
                ? Project.TopFolder
                : GetProjectItem(parentPhysicalPath) as ProjectItemFolder ??
                  AddFolder(Project.TopFolder, parentFolder);

            var filePath = FilePath.Combine(Project.GetPath(container), FilePath.GetFileName(filePathOnFileSystem));

            // Deletes the old copy first because the later copies use overwrite false and would
            // otherwise meet an existing target.
            if (FilePath.FileExists(filePath) && replaceIfExists)
            {
                FilePath.DeleteFile(filePath);
            }

            var projectItem = GetProjectItem(filePath) as ProjectItemFile;
            if (projectItem != null)
            {
                // The file is already listed, so replacing it only means copying the new content
                // over it. The tree and watchers are left as they are.
                if (replaceIfExists)
                {
                    var physicalPath = Project.GetPath(projectItem);
                    // Calls the virtual hook before overwriting so derived controllers can react,
                    // just as they do for an IDE document save.
                    DocumentSaving(physicalPath);
                    FilePath.Copy(filePathOnFileSystem, physicalPath, false, JaldaLinContext.GLobalFileContext);
                    return;
                }

                // Without replaceIfExists the user sees an error. Execution then continues into
                // AddExisting, which finds the name already listed and adds nothing.
                InfoBoxInvoker.ShowError(IdeManager.Instance.Form,
                    string.Format(Messages.FileP0AlreadyExists.Text, filePathOnFileSystem));
            }

            // AddExisting copies the file into the container's directory, raises the watchers,
            // saves, and optionally reloads the whole project.
            AddExisting(container, [ filePathOnFileSystem ], refreshBrowser, refreshProject: reloadProject);
        }

        /// <summary>
        /// Throws when no project is open. A file directly in the project directory has a relative
        /// path equal to its bare name, so the comparison is true only for such files.
        /// </summary>
        public bool IsFileAtProjectRoot(string filePath)
        {
            if (Project == null)
            {
                throw new TransferException(Messages.AOpenAProjectToContinue.Text, null);
            }
            var relativePath = Project.GetRelativePath(filePath);
            return string.Equals(FilePath.GetFileName(filePath), relativePath);
        }

        /// <summary>
        /// The type test means a path to a file gives false here, and a path to a folder gives
        /// false in FileExists.
        /// </summary>
        bool IProjectController.FolderExists(string folderPath)
        {
            return GetProjectItem(folderPath) is ProjectItemFolder;
        }

        /// <summary>
        /// Uses prefix lookup, so any folder whose name starts with the prefix counts.
        /// GetSharedSourceFolderName relies on this.
        /// </summary>
        bool IProjectController.FolderExistsWithPrefix(string prefix)
        {
            return GetProjectItemWithPrefix(prefix) is ProjectItemFolder;
        }

        bool IProjectController.FileExists(string filePath)
        {
            return GetProjectItem(filePath) is ProjectItemFile;
        }

        /// <summary>
        /// Does nothing unless the path resolves to a listed file. Deletion still goes through
        /// Delete, so the watchers can refuse it.
        /// </summary>
        void IProjectController.DeleteFile(string filePath)
        {
            if (GetProjectItem(filePath) is ProjectItemFile item)
            {
                Delete(item);
            }
        }

        /// <summary>
        /// The getter returns the project's path in UNC form when a name is set. The setter opens
        /// the project at the given path using the resource catalog file context.
        /// </summary>
        string IProjectController.CurrentProjectPath
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(Project?.Name))
                {
                    return new FilePath(Project.Name).UncPath;
                }

                return Project?.Name;
            }

            set => OpenProject(value, JaldaLinContext.Client.ResourceCatalogContext);
        }
        
        /// <summary>
        /// Turns advanced search on for this session. The flag makes every later open or reload set
        /// search up again, and the controls are shown on the UI thread.
        /// </summary>
        public void EnableAdvancedSearchFeature()
        {
            IsAdvancedSearchFeatureEnabled = true;
            EnableAdvancedSearch(ProjectFilePath);
            if (ProjectControl.InvokeRequired)
            {
                ProjectControl.Dispatcher.BeginInvoke(() => ProjectControl.DisplayAdvancedSearchControls());
                return;
            }

            ProjectControl.DisplayAdvancedSearchControls();
        }

        /// <summary>
        /// Token source for the current full-text index provider. Each AdvancedSearchSetup replaces
        /// it, and DisableAdvancedSearch cancels it.
        /// </summary>
        private CancellationTokenSource _advancedSearchCancellationTokenSource;

        /// <summary>
        /// Creates the SQLite full-text search provider in the directory that holds the project
        /// file. Its cancellation token is the one DisableAdvancedSearch cancels. It does nothing
        /// with no project.
        /// </summary>
        public void AdvancedSearchSetup(string projectFilePath)
        {
            if (Project is null)
            {
                return;
            }

            _advancedSearchCancellationTokenSource = new CancellationTokenSource();
            var cancellationToken = _advancedSearchCancellationTokenSource.Token;
            
            JaldaLinContext.FullTextSearchComponent = new SQLiteFTSProvider(FilePath.GetParent(projectFilePath), "AdvancedSearchIndex", "ProjectIndex", cancellationToken);
        }
        
        /// <summary>
        /// When called off the UI thread, it reposts itself with BeginInvoke and returns at once,
        /// so setup finishes later on the UI thread.
        /// </summary>
        public void EnableAdvancedSearch(string projectFilePath)
        {
            if (ProjectControl.InvokeRequired)
            {
                ProjectControl.Dispatcher.BeginInvoke(() => EnableAdvancedSearch(projectFilePath));
                return;
            }

            if (Project is not null)
            {
                AdvancedSearchSetup(projectFilePath);
                ProjectControl.AdvancedSearchButtonEnabled = true;
            }
        }

        /// <summary>
        /// Enables the search box only while a project is open. Calls from other threads are posted
        /// to the control's dispatcher.
        /// </summary>
        public void EnableSearchTextBox()
        {
            if (ProjectControl.InvokeRequired)
            {
                ProjectControl.Dispatcher.BeginInvoke(EnableSearchTextBox);
                return;
            }

            if (Project is not null)
            {
                ProjectControl.SearchTextBoxEnabled = true;
            }
        }

        /// <summary>
        /// Does not check Project, so CloseProject can call it after the project has been cleared.
        /// </summary>
        public void DisableSearchTextBox()
        {
            if (ProjectControl.InvokeRequired)
            {
                ProjectControl.Dispatcher.BeginInvoke(DisableSearchTextBox);
                return;
            }

            ProjectControl.SearchTextBoxEnabled = false;
        }
        
        /// <summary>
        /// Disables the button, cancels any indexing token and drops the search component.
        /// CloseProject has just installed NullFullTextSearch, and the type check keeps that
        /// placeholder in place.
        /// </summary>
        public void DisableAdvancedSearch()
        {
            if (!ProjectControl.Dispatcher.CheckAccess())
            {
                ProjectControl.Dispatcher.BeginInvoke(() => ProjectControl.AdvancedSearchButtonEnabled = false);
            }
            else
            {
                ProjectControl.AdvancedSearchButtonEnabled = false;
            }
            _advancedSearchCancellationTokenSource?.Cancel();
            
            if (JaldaLinContext.FullTextSearchComponent is not NullFullTextSearch)
                JaldaLinContext.FullTextSearchComponent = null;
        }
        
        /// <summary>
        /// Opens a project file and replaces the current project with it. A CPException anywhere
        /// shows the error, unless showError is false, removes the path from the MRU list and
        /// closes whatever project is open.
        /// </summary>
        public void OpenProject(string projectFilePath, IFileContext fileContext, bool refresh = true,
            bool showError = true)
        {
            try
            {
                // Reopening the path that is already open only brings the explorer forward first.
                // The project is still reloaded below.
                if (string.Compare(ProjectFilePath, projectFilePath, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    DockWindows.Activate("ProjectExplorer");
                }

                ProjectLoading = true;
                var project = Project.Load(projectFilePath, ExpandableFileTypes, fileContext);
                // The project's name is its file path. GetPath, ProjectFilePath and the project
                // file item all derive from it.
                project.Name = projectFilePath;
                project.ProjectFile = new ProjectItemFile(FilePath.GetFileName(project.Name));
                // The new project is loaded before the old one is closed. If a watcher or the user
                // refuses the close, the loaded project is discarded and the old one stays open.
                if (!CloseProject())
                {
                    ProjectLoading = false;
                    return; // the user decided not to close.
                }
                // The setter starts watcher notification on a background task before the remaining
                // steps run.
                Project = project;
                ProjectFilePath = projectFilePath;
                JaldaLinContext.Client.DataViewer.CurrentlyOpenProject = ProjectFilePath;
                // Subscribers run after the project and path are set but before the tree refresh
                // and the reopening of documents.
                OnAfterProjectOpened?.Invoke(Project);
                if (refresh)
                {
                    Refresh();
                }

                if (ProjectTree?.ProjectNode != null)
                {
                    ProjectTree.ProjectNode.IsExpanded = true;
                }

                // Reopens the documents recorded in the project when it was last closed, skipping
                // any that no longer exist.
                OpenProjectFiles(Project.OpenFiles);

                ShowExplorer();

                // The monitor starts only after loading, so the steps above cannot trigger the
                // reload prompt.
                SetupMonitor();

                JaldaLinContext.Client.UserContext.AddMruInstance(Strings.ProjectMru, projectFilePath, projectFilePath);
                DockWindows.Activate("ProjectExplorer");
                EnableSearchTextBox();

                if (IsAdvancedSearchFeatureEnabled)
                {
                    EnableAdvancedSearch(ProjectFilePath);
                }
            }
            catch (CPException ex)
            {
                // The file-monitor reload passes showError false. In that case a failure leaves
                // the MRU list and the current state alone.
                if (!showError)
                {
                    return;
                }
                InfoBoxWPF.ShowError(ex);
                JaldaLinContext.Client.UserContext.RemoveMruInstance(Strings.ProjectMru, projectFilePath);
                CloseProject();
            }
            finally
            {
                // Resets the flag on every exit path, including the refused close and the
                // swallowed error.
                ProjectLoading = false;
            }
        }
        
        /// <summary>
        /// Same sequence as OpenProject, but the load and the document reopening are awaited.
        /// FileMonitor reloads go through here.
        /// </summary>
        public async Task OpenProjectAsync(string projectFilePath, IFileContext fileContext, bool refresh = true,
            bool showError = true)
        {
            try
            {
                if (string.Compare(ProjectFilePath, projectFilePath, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    DockWindows.Activate("ProjectExplorer");
                }

                ProjectLoading = true;
                var project = await Project.LoadAsync(projectFilePath, ExpandableFileTypes, fileContext);
                project.Name = projectFilePath;
                project.ProjectFile = new ProjectItemFile(FilePath.GetFileName(project.Name));
                if (!CloseProject())
                {
                    ProjectLoading = false;
                    return; // the user decided not to close.
                }
                Project = project;
                ProjectFilePath = projectFilePath;
                JaldaLinContext.Client.DataViewer.CurrentlyOpenProject = ProjectFilePath;
                OnAfterProjectOpened?.Invoke(Project);
                if (refresh)
                {
                    Refresh();
                }

                if (ProjectTree?.ProjectNode != null)
                {
                    ProjectTree.ProjectNode.IsExpanded = true;
                }

                await OpenProjectFilesAsync(Project.OpenFiles);

                ShowExplorer();

                SetupMonitor();

                JaldaLinContext.Client.UserContext.AddMruInstance(Strings.ProjectMru, projectFilePath, projectFilePath);
                DockWindows.Activate("ProjectExplorer");
                EnableSearchTextBox();

                if (IsAdvancedSearchFeatureEnabled)
                {
                    EnableAdvancedSearch(ProjectFilePath);
                }
            }
            catch (CPException ex)
            {
                if (!showError)
                {
                    return;
                }
                InfoBoxWPF.ShowError(ex);
                JaldaLinContext.Client.UserContext.RemoveMruInstance(Strings.ProjectMru, projectFilePath);
                CloseProject();
            }
            finally
            {
                ProjectLoading = false;
            }
        }

        /// <summary>
        /// Writes the project file without any dialog. It does nothing when no project is open or a
        /// save is already running.
        /// </summary>
        public void SaveProjectSilently()
        {
            if (Project == null || IsSaving)
                return;

            IsSaving = true;

            // The old version is kept so a failed write can restore it and the in-memory version
            // matches what is on disk.
            var version = Project.Version;

            var fileContext = JaldaLinContext.Client.ResourceCatalogContext;

            try
            {
                // A project loaded from an older format is stamped with the current version before
                // writing. This happens even when there is no path and nothing gets written.
                if (Project.IsVersionDifferent)
                {
                    Project.Version = Project.CurrentVerion;
                }

                if (!string.IsNullOrWhiteSpace(ProjectFilePath))
                {
                    // Monitoring is disabled during the write so the controller's own change does
                    // not raise the reload prompt; the finally block re-enables it.
                    FileMonitor?.DisableAll();
                    ProjectPersister projectPersister = new();
                    projectPersister.SaveXmlToFile(Project, ProjectFilePath, fileContext);
                    // Each successful save also refreshes the project's entry in the
                    // recent-projects list.
                    AddToMru();
                }
            }
            catch (CPException ex)
            {
                InfoBoxWPF.ShowError(ex);
                Project.Version = version;
            }
            finally
            {
                FileMonitor?.EnableAll();
                IsSaving = false;
            }
        }

        /// <summary>
        /// Only FlowDocument objects are handled. The document is saved to a temporary file, added
        /// to the project folder that matches its own directory, replacing any listed copy, and the
        /// temporary file is then deleted.
        /// </summary>
        public void SaveFileToProject(object fileObj, string subDirectoryName, FileType fileType)
        {
            FlowDocument document = GetDocumentFromObject(fileObj, fileType);

            if (document == null) return;

            // Uses the directory of the document's name, so the name must be a full path for the
            // folder to match a project folder.
            string folder = Directory.GetParent(document.Name)?.FullName;

            CreateDirectoryIfNotExists(folder);

            string url = SaveDocumentToTempFile(document,folder);

            ((IProjectController)this).AddFile(url, folder, true, "", true, true);

            FilePath.DeleteFile(url);
        }

        private static FlowDocument GetDocumentFromObject(object fileObj, FileType fileType) => fileObj as FlowDocument;

        /// <summary>
        /// When the directory is missing, a top-level project folder is created and named after the
        /// last segment of the path.
        /// </summary>
        private void CreateDirectoryIfNotExists(string directoryPath)
        {
            if (!FilePath.IsDirectoryExists(directoryPath, JaldaLinContext.Client.ResourceCatalogContext, false))
            {
                AddFolder(Project.TopFolder, Path.GetFileName(directoryPath));
            }
        }


        /// <summary>
        /// Saves under the document's own file name in the temp directory. A new GUID is used only
        /// when the name is null, because Path.GetFileName returns null for null.
        /// </summary>
        public string SaveDocumentToTempFile(FlowDocument document, string folder = null)
        {
            var fileName = Path.GetFileName(document.Name) ?? Guid.NewGuid().ToString();

            var tempFile = Path.Combine(TempFileManager.GetTempPath(), fileName);

            document.Save(tempFile);
            return tempFile;
        }
        
        /// <summary>
        /// Saves a dataflow document into the test-flow project folder, or into a subfolder of it,
        /// and returns the path it was placed at. Anything other than a DataflowDocument gives an
        /// empty string.
        /// </summary>
        public string SaveTestFlow(object flow, string subDirectoryName = null)
        {
            var document = flow as DataflowDocument;

            if (document == null) return string.Empty;
            var folder = EnumProcessor.GetDescription(RestApiProjectFolders.TestFlow);

            var testFlowPath = FilePath.Combine(Project.GetPath(Project.TopFolder), folder);

            // Creates the folder in both the tree and on disk when the directory does not exist
            // yet.
            if (!FilePath.IsDirectoryExists(testFlowPath, JaldaLinContext.Client.ResourceCatalogContext, false))
            {
                AddFolder(Project.TopFolder, folder);
            }

            // Covers the case where the directory exists on disk but is not listed: the directory
            // and its contents are then imported.
            AddDirectoryToProjectIfDoesNotExist(testFlowPath, folder);

            if (!string.IsNullOrWhiteSpace(subDirectoryName))
            {
                // Looks up the test-flow folder by name among the top folder's members. The
                // subfolder is created only when it is missing on disk.
                testFlowPath = AddSubTestFlowFolder(subDirectoryName, Project.TopFolder.Members[folder] as ProjectItemFolder, testFlowPath);
            }

            var tempFile = Path.Combine(TempFileManager.GetTempPath(), document.Name);

            document.Save(tempFile);
            ((IProjectController)this).AddFile(tempFile, testFlowPath, true, "", true, true);
            FilePath.DeleteFile(tempFile);

            // The returned path is built from the folder and document name, not read back from the
            // project tree.
            return Path.Combine(testFlowPath, document.Name);
        }

        /// <summary>
        /// Imports an existing directory under the top folder unless an item with that name is
        /// already listed. The import does not save.
        /// </summary>
        private void AddDirectoryToProjectIfDoesNotExist(string completeDir, string folder)
        {
            if (Project.TopFolder.Members.IndexOf(folder) >= 0)
            {
                return;
            }

            AddExistingDirectory(Project.TopFolder, folder, completeDir, new List<ProjectItem>(), true);
        }

        /// <summary>
        /// Paths outside the project are ignored. The watchers' answer to the modification is not
        /// used.
        /// </summary>
        public void FileModified(string item)
        {
            if (GetProjectItem(item) is ProjectItemFile projectItem)
            {
                RaiseItemModified(projectItem);
            }
        }

        /// <summary>
        /// Adds a file to the given project folder, opens the new item and returns its name, or an
        /// empty string when the item cannot be found afterwards. The explicit cast requires the
        /// path to resolve to a folder, not a file.
        /// </summary>
        public async Task<string> AddAndOpenFileToProjectAsync(string filePath, string folder)
        {
            var folderItem = (ProjectItemFolder)GetProjectItem(folder);
            await AddExistingAsync(folderItem, [filePath]);

            var fileItem = folderItem?.FindItem(FilePath.GetFileName(filePath), false);
            if (fileItem == null)
            {
                return string.Empty;
            }

            await OpenFileAsync(fileItem as ProjectItemFile);
            return fileItem.Name;
        }

        /// <summary>
        /// Closes the open project and returns true, or returns false when a watcher refuses or an
        /// error occurs. With no project open it succeeds immediately.
        /// </summary>
        public bool CloseProject(bool closeProjectFiles = false)
        {
            try
            {
                if (Project == null)
                    return true;

                // check if closing is ok
                if (!Watchers.ProjectClosing())
                    return false;

                // Cached JSON from automatic report-model creation is cleared before anything else
                // is torn down.
                CleanReportMinerGeneratedJsonFiles();

                // Stops watching the project file so the save below and later changes do not
                // prompt a reload.
                ClearMonitor();
                // we do this to clean current user name, just in case
                if (Project?.TopFolder != null && Project.TopFolder.IsCheckedOut)
                {
                    SaveProjectSilently();
                }

                // we store the open files in the project itself
                AddOpenFiles(closeProjectFiles);

                CleanApiBrowser();

                // Assigning null notifies the watchers that the project has changed, on a
                // background task.
                Project = null;

                CloseVersioningController();

                // Cleared after the project, so the setter finds no project to rename.
                ProjectFilePath = null;

                JaldaLinContext.Client.DataViewer.CurrentlyOpenProject = string.Empty;

                // Installs the placeholder search component. DisableAdvancedSearch leaves that
                // type in place, so search stays safely inert after close.
                JaldaLinContext.FullTextSearchComponent = new NullFullTextSearch();
                
                Refresh();
                CleanVerifyWindow();
                DisableSearchTextBox();
                DisableAdvancedSearch();

            }
            catch (TenantNotFoundException)
            {
                // do nothing.  no projects for this tenant.
                return false;
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Walks the tree from the top folder along backslash-separated segments. For example,
        /// "Flows\a.df" finds folder Flows and then a.df in it. It returns an empty string when any
        /// segment is missing. It requires an open project.
        /// </summary>
        public string GetPhysicalPath(string relativePath)
        {
            var tokens = relativePath.Split("\\");

            var topFolder = Project.TopFolder;

            var projectItem = GetNodeForRelativePath(topFolder, tokens, 0);
            
            if (projectItem is null)
            {
                return string.Empty;
            }

            return Project.GetPath(projectItem);
        }

        /// <summary>
        /// Returns null with no project, otherwise the project's own relative form of the path.
        /// </summary>
        public string GetRelativePath(string physicalPath)
        {
            return Project?.GetRelativePath(physicalPath);
        }

        /// <summary>
        /// Files that have an IDE document window type open as documents. Everything else goes to
        /// the data viewer, and errors are shown instead of thrown.
        /// </summary>
        public void OpenFile(string filePath)
        {
            try
            {
                if (IdeManager.Instance.GetDocumentWindowTypeForFile(filePath) != null)
                {
                    IdeManager.Instance.CreateFileDocumentAndOpen(filePath);
                }
                else
                {
                    JaldaLinContext.Client.DataViewer.OpenFile(filePath);
                }
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }

        /// <summary>
        /// Reduces every project folder path to its last segment and keeps those starting with the
        /// deployment-config folder description. GetFileNameWithoutExtension also drops any text
        /// after a dot in a folder name before the prefix test.
        /// </summary>
        public List<string> GetRestDepConfigFolderNames()
        {
            var folders = Project.Current.GetFolderPaths();
            var defaultName = EnumProcessor.GetDescription(typeof(RestApiProjectFolders), RestApiProjectFolders.DeploymentConfiigs);
            List<string> names = new List<string>();
            folders.ForEach(x => names.Add(Path.GetFileNameWithoutExtension(x)));
            return names.Where(x=>x.StartsWith(defaultName)).ToList();
        }

        #endregion IProjectController Members

        /// <summary>
        /// Returns a random, collision-unlikely path under the top folder for the given type. As
        /// the comment says, the file is not listed here, but the project is still saved.
        /// </summary>
        public string GetUniqueFilePathInProject(FileType fileType)
        {
            var filePath = GetFilePath(fileType);

            // Do not add it here, it should be added on save
            
            SaveProjectSilently();
            return filePath;
        }

        /// <summary>
        /// Removes each path's file name from the top folder's members, deletes the file if it
        /// exists and saves. Watchers are not consulted, and the save runs once per path.
        /// </summary>
        public void RemoveFromProject(IEnumerable<string> plotPaths)
        {
            foreach (var path in plotPaths)
            {
                Project?.TopFolder.RemoveMember(FilePath.GetFileName(path));
                FilePath.DeleteFileIfExists(path);
                SaveProjectSilently();
            }
        }

        /// <summary>
        /// Places a generated CRUD flow in the CRUD project folder, optionally nested under
        /// info.TopFolder and then info.InnerFolder. It returns the flow's expected path.
        /// InnerFolder is looked up under TopFolder, so it needs TopFolder to be set.
        /// </summary>
        public string SaveCrudFlow(CrudGeneratedFlowInfo info)
        {
            var flow = info.Document as RDataflowDocument;

            var folder = EnumProcessor.GetDescription(RestApiProjectFolders.CRUD);
            var crudPath = FilePath.Combine(Project.GetPath(Project.TopFolder), folder);

            if (!FilePath.IsDirectoryExists(crudPath, JaldaLinContext.Client.ResourceCatalogContext, false))
            {
                AddFolder(Project.TopFolder, folder);
            }

            if (!string.IsNullOrWhiteSpace(info.TopFolder))
            {
                crudPath = AddSubTestFlowFolder(info.TopFolder,
                    Project.TopFolder.Members[folder] as ProjectItemFolder, crudPath);
            }

            if (!string.IsNullOrWhiteSpace(info.InnerFolder))
            {
                crudPath = AddSubTestFlowFolder(info.InnerFolder,
                    ((ProjectItemFolder)Project.TopFolder.Members[folder]).Members[info.TopFolder] as ProjectItemFolder, crudPath);
            }

            // AddCrudFlow returns right away while the actual add is posted to the UI dispatcher.
            return AddCrudFlow(flow, crudPath);
        }

        /// <summary>
        /// Chooses the file name for a new shared connection. With database details it is provider,
        /// server and database joined by underscores and made valid, so provider P, server S and
        /// database D give "P_S_D.sact". Without them, a template-generated name is used.
        /// </summary>
        private string GetDatabaseProviderFileName(string folder, DatabaseInfo dbInfo)
        {
            var extension = FileType.Sact.GetExtention();

            if (dbInfo is null)
            {
                var availableTemplates = IdeManager.Instance.DocumentTemplates;
                var sourceTemplate = availableTemplates["Shared Action"];

                // Tries up to 1000 generated names until one does not resolve to a listed file in
                // the folder. If all are taken, a further generated name is returned without
                // checking.
                for (int i = 0; i < 1000; i++)
                {
                    var connectionName = availableTemplates.GetNewName(Strings.SharedAction.MakeValidName(), sourceTemplate.FileType);
                    var path = GetFileLocation(System.IO.Path.Combine(folder, connectionName));

                    if (!((IProjectController)this).FileExists(path))
                    {
                        return connectionName;
                    }
                }

                return availableTemplates.GetNewName(Strings.SharedAction.MakeValidName(), sourceTemplate.FileType);
            }

            return (dbInfo.DataProvider.ToString() + "_" + dbInfo.Server + "_" +
                              dbInfo.Database).MakeValidName() + extension;
        }

        /// <summary>
        /// Builds a shared action holding one action for each connection kind the options select:
        /// database, REST, email, then cloud web, all with the same name. If no kind is selected,
        /// the document is empty.
        /// </summary>
        private static SharedAction CreateSharedAction(SharedConnectionOptions scOptions, string actionName = null)
        {
            SharedAction scDocument = new SharedAction();
            if (scOptions.AddConnection)
            {
                var connectionAction = new FlowDocumentItemAction("SharedConnection", actionName);
                var dataflowItemDataSharedConnection = (DataflowItemDataSharedConnection)connectionAction.ItemData;
                dataflowItemDataSharedConnection.DbInfo = scOptions.DbInfo;
                // A transactional connection is fixed to ReadCommitted isolation and rolls back on
                // error.
                if (scOptions.UseTransaction)
                {
                    dataflowItemDataSharedConnection.UseTransaction = true;
                    dataflowItemDataSharedConnection.IsolationLevel = System.Data.IsolationLevel.ReadCommitted;
                    dataflowItemDataSharedConnection.RollbackOnError = true;
                }
                connectionAction.NodeBounds = new NodeBoundsInfo(new NodeBounds(0, 10, 0, 0));
                scDocument.AddAction(connectionAction);
            }
            
            if (scOptions.AddRestConnection)
            {
                var connectionAction = new FlowDocumentItemAction("SharedRestApiConnection", actionName);
                connectionAction.NodeBounds = new NodeBoundsInfo(new NodeBounds(0, 10, 0, 0));
                scDocument.AddAction(connectionAction);
            }
            
            if (scOptions.AddEmailConnection)
            {
                var connectionAction = new FlowDocumentItemAction("SharedEmailConnection", actionName);
                connectionAction.NodeBounds = new NodeBoundsInfo(new NodeBounds(0, 10, 0, 0));
                scDocument.AddAction(connectionAction);
            }

            if (!scOptions.AddCloudConnection)
            {
                return scDocument;
            }
            
            var webConnectionAction = new FlowDocumentItemAction("SharedWebConnection", actionName);
            webConnectionAction.NodeBounds = new NodeBoundsInfo(new NodeBounds(0, 10, 0, 0));
            scDocument.AddAction(webConnectionAction);

            return scDocument;
        }

        /// <summary>
        ///     returns location on project eg: "Shared Connection/a.sact"
        /// </summary>
        /// <param name="folder"></param>
        /// <param name="fileName"></param>
        /// <param name="document"></param>
        public string AddToProject(string folder, string fileName, FlowDocument document, bool refreshBrowser = true)
        {
            // The temp file uses the final file name so AddFile copies it into the folder under
            // that name. Errors are shown rather than thrown, the temp file is always deleted, and
            // the return value is null when the file did not end up listed.
            var tempFile = Path.Combine(TempFileManager.GetTempPath(), fileName);
            document.Save(tempFile);
            try
            {
                ((IProjectController)this).AddFile(tempFile, folder, true, "", refreshBrowser);
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }

            FilePath.DeleteFile(tempFile);
            return GetFileLocation(System.IO.Path.Combine(folder, fileName));
        }

        /// <summary>
        /// The setter pushes the inverse into SuspendAutoSave on every watcher present at that
        /// moment.
        /// </summary>
        public bool ProjectObserversAutoSaveEnabled
        {
            get
            {
                return _ProjectObserversAutoSaveEnabled;
            }
            set
            {
                _ProjectObserversAutoSaveEnabled = value;

                foreach (IProjectObserver observer in Watchers)
                {
                    observer.SuspendAutoSave = (value == false);
                }
            }
        }

        /// <summary>
        /// Registers the fixed observers in order. The REST API browser observer is added only when
        /// that window exists, while the data source browser observer is always added, even with a
        /// null control.
        /// </summary>
        private void AddWatchers()
        {
            Watchers.Add(new ProjectObserverProjectTree(ProjectTree));
            Watchers.Add(new ProjectObserverFileSystem());
            Watchers.Add(new ProjectObserverIde());
            Watchers.Add(new ProjectObserverLineage());
            Watchers.Add(new ProjectObserverAtl());
            Watchers.Add(new ProjectObserverDataprepDocument());
            Watchers.Add(new ProjectObserverSQLiteFullTextSearch());
            var apiBrowser = IdeManager.Instance?.GetDockableWindowInnerControl("RESTApiBrowser") as ApiBrowsersControlWPF;
            if (apiBrowser != null)
            {
                Watchers.Add(new BrowserProjectObserver(apiBrowser));
            }
            var dataSourceBrowser = IdeManager.Instance?.GetDockableWindowInnerControl("DataSourceBrowser") as DataSourceBrowserControlWPF;
            Watchers.Add(new ProjectObserverDataSourceBrowser(dataSourceBrowser));
        }

        /// <summary>
        /// Selects the tree node of the document the user activated, when that document is a file
        /// listed in the open project.
        /// </summary>
        private void Instance_SelectedDocumentChanged(object sender, DocumentWindowsEventArgs e)
        {
            if (Project == null)
            {
                return;
            }

            // A single pattern rejects a window that is not a file window, a null path and a blank
            // path.
            if ((e.Window as DocumentWindowFileWPF)?.FilePath is not { } filePath || string.IsNullOrWhiteSpace(filePath))
            {
                return;
            }

            var item = GetProjectItem(filePath);

            if (item == null)
            {
                return;
            }

            var node = ProjectTree.GetNode(item);
            if (node != null)
            {
                ProjectTree.SelectedNode = node;
                node.IsSelected = true;
            }
        }

        /// <summary>
        /// Forwards every IDE document save to the virtual hook, passing the window's file name.
        /// </summary>
        private void Instance_DocumentSaving(object sender, DocumentWindowsEventArgs e)
        {
            var fileName = e.Window.FileName;
            DocumentSaving(fileName);
        }

        /// <summary>
        /// Empty in this class. Derived controllers override it to react before a listed file is
        /// written, both from IDE saves and from replacing files in AddFile.
        /// </summary>
        protected virtual void DocumentSaving(string fileName)
        {
        }

        /// <summary>
        /// Records the current project path as both key and value in the project MRU list.
        /// </summary>
        private void AddToMru()
        {
            // for now use the server instance
            JaldaLinContext.Client.UserContext.AddMruInstance(Strings.ProjectMru, ProjectFilePath, ProjectFilePath);
        }

        /// <summary>
        /// Reopens recorded documents that are still listed and still on disk. Files with no
        /// document window type, or already open, are skipped, and an exception on one file is
        /// swallowed so the others still open.
        /// </summary>
        private void OpenProjectFiles(List<string> openFiles)
        {
            foreach(var filePath in openFiles
                .Select(filePath => new {filePath, item = GetProjectItem(filePath)})
                .Where(a => a.item is not null && FilePath.FileExists(a.filePath))
                .Select(a => a.filePath))
            {
                try {
                    var type = IdeManager.Instance.GetDocumentWindowTypeForFile(filePath);

                    if (type is null)
                        continue;

                    if (IdeManager.Instance.GetDocumentIfAlreadyOpen(type, filePath) is not null)
                    {
                        continue;
                    }

                    IdeManager.Instance.CreateFileDocumentAndOpen(filePath);
                } catch(Exception) { }
            }
        }
        
        /// <summary>
        /// Checks existence in one awaited pass first, then opens the remaining files one after
        /// another.
        /// </summary>
        private async Task OpenProjectFilesAsync(List<string> openFiles)
        {
            var query = new List<string>();
            foreach(var filePath in openFiles)
            {
                bool b = GetProjectItem(filePath) is not null;
                if (b)
                {
                    b = await FilePath.FileExistsAsync(filePath);
                }

                if (b)
                {
                    query.Add(filePath);
                }
            }
            foreach(var filePath in query)
            {
                try {
                    var type = IdeManager.Instance.GetDocumentWindowTypeForFile(filePath);

                    if (type is null)
                        continue;

                    if (IdeManager.Instance.GetDocumentIfAlreadyOpen(type, filePath) is not null)
                    {
                        continue;
                    }

                    await IdeManager.Instance.CreateFileDocumentAndOpenAsync(filePath);
                } catch(Exception) { }
            }
        }
        
        /// <summary>
        /// Resolves a physical path to its project item. It returns null with no project or no
        /// match, and most public path-based operations build on it.
        /// </summary>
        protected ProjectItem GetProjectItem(string filePath)
        {
            return Project?.FindItem(filePath);
        }

        /// <summary>
        /// Prefix lookup used by FolderExistsWithPrefix and GetSharedSourceFolderName.
        /// </summary>
        protected ProjectItem GetProjectItemWithPrefix(string prefix)
        {
            return Project?.FindItemWithPrefix(prefix);
        }

        /// <summary>
        /// Creates a folder with a unique name on disk and in the tree, then asks the watchers. If
        /// they accept, the project is saved and optionally refreshed; if they refuse, the folder
        /// is removed from the tree but stays on disk. It returns null when no name could be made
        /// or creation failed.
        /// </summary>
        public ProjectItemFolder AddFolder(ProjectItemFolder container, string folderName = null,
            bool refreshBrowser = true)
        {
            var name = GetUniqueDirectoryName(container, folderName);
            if (string.IsNullOrWhiteSpace(name))
            {
                return null;
            }
            
            var folder = PerformAddFolder(container, name);

            if (folder == null)
                return null;

            if (RaiseItemsAdded(new [] {folder}, container))
            {
                SaveProjectSilently();
                if (refreshBrowser)
                {
                    Refresh();
                }
            }
            else
            {
                container.RemoveMember(folder.Name);
            }

            return folder;
        }

        /// <summary>
        /// The directory is created before the item is added, so a failure leaves the tree
        /// untouched. Errors are shown and give null.
        /// </summary>
        private ProjectItemFolder PerformAddFolder(ProjectItemFolder container, string name)
        {
            try
            {
                FilePath.CreateDirectory(FilePath.Combine(Project.GetPath(container), name),
                    this.GetProjectContext());
                var folder = new ProjectItemFolder { Name = name };
                container.AddMember(folder);
                return folder;
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
                return null;
            }
        }
        
        /// <summary>
        /// Async twin of PerformAddFolder with the same ordering and error handling.
        /// </summary>
        private async Task<ProjectItemFolder> PerformAddFolderAsync(ProjectItemFolder container, string name)
        {
            try
            {
                await FilePath.CreateDirectoryAsync(FilePath.Combine(Project?.GetPath(container), name),
                    this.GetProjectContext());
                var folder = new ProjectItemFolder { Name = name };
                container.AddMember(folder);
                return folder;
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
                return null;
            }
        }

        /// <summary>
        /// Resolves a container path to its folder, treating the project directory itself as the
        /// top folder, then picks a free folder name in it.
        /// </summary>
        public string GetUniqueDirectoryName(string containerPath, string folderName = null)
        {
            ProjectItemFolder container;
            var relativeProjectPath = Project.GetPath(Project.TopFolder);
            if (FilePath.AreFilePathsEqual(containerPath, relativeProjectPath))
            {
                container = Project.TopFolder;
            }
            else
            {
                container = GetProjectItem(containerPath) as ProjectItemFolder;
            }

            return GetUniqueDirectoryName(container, folderName);
        }

        /// <summary>
        /// Tries the prefix, then the prefix plus 1, 2 and so on, ignoring case. For example, with
        /// "Data" and existing folders "data" and "Data1", it returns "Data2". Only direct child
        /// folders count, and any failure, such as a null container, gives null after an error box.
        /// </summary>
        private string GetUniqueDirectoryName(ProjectItemFolder container, string folderName = null)
        {
            try
            {
                var prefix = folderName ?? Strings.Folder;
                var format = prefix + "{0}";
                var counter = 1;
                string name = null;

                var existingFolders = container.GetAllFolders(recursive: false);

                do
                {
                    // The first pass uses the bare prefix. Later passes format with the counter
                    // and post-increment it.
                    name = (name == null) ? prefix : string.Format(format, counter++);
                } while (existingFolders.Any(f => string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase)));

                return name;
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
                return null;
            }
        }

        /// <summary>
        /// Makes sure the subfolder exists on disk, creating it in the tree through AddFolder when
        /// it does not, and returns its path either way.
        /// </summary>
        private string AddSubTestFlowFolder(string subDirectoryName, ProjectItemFolder generationFolder, string folder)
        {
            var subDirectoryPath = FilePath.Combine(folder, subDirectoryName);

            if (!FilePath.IsDirectoryExists(subDirectoryPath, JaldaLinContext.Client.ResourceCatalogContext, false))
            {
                AddFolder(generationFolder, subDirectoryName);
            }

            return subDirectoryPath;
        }

        /// <summary>
        /// Resolves the target folder. An empty parent, or the project file's own directory, means
        /// the top folder; otherwise the folder is looked up or created under the top folder as
        /// folderName.
        /// </summary>
        public void AddExisting(string folderName, string parentFolder, string[] filePathsToAdd, bool refreshBrowser = true, bool reloadProject = true)
        {
            ProjectItemFolder parentNode;
            if (!string.IsNullOrWhiteSpace(parentFolder) &&
                !FilePath.AreFilePathsEqual(parentFolder, FilePath.GetDirectoryName(ProjectFilePath)))
            {
                parentNode = GetProjectItem(parentFolder) as ProjectItemFolder ??
                             AddFolder(Project.TopFolder, folderName);
            }
            else
            {
                parentNode = Project.TopFolder;
            }

            AddExisting(parentNode, filePathsToAdd, refreshBrowser, refreshProject: reloadProject);
        }

        /// <summary>
        /// Copies and lists a batch of files in a folder and returns the items added, or null when
        /// the watchers rejected the batch up front or nothing was added.
        /// </summary>
        public List<ProjectItem> AddExisting(ProjectItemFolder container, string[] filePaths, bool refreshBrowser = true, IFileContext context = null, bool refreshProject = true)
        {
            var filesAdded = new List<ProjectItem>();
            var containerPath = Project.GetPath(container);

            if (!CanAddNewItem(container, filePaths))
                return null;

            // A local container directory that is missing is created, and the folder itself is
            // counted as added so the watchers hear about it.
            if (!CloudPath.IsCloudPath(containerPath) && !FilePath.DirectoryExists(containerPath))
            {
                FilePath.CreateDirectory(containerPath, this.GetProjectContext());
                filesAdded.Add(container);
            }

            // Where is lazy, so each path is copied as the loop reaches it. The loop breaks at the
            // first source that does not exist, and later paths are not processed.
            foreach (var filePath in filePaths.Where(filePath => !AddExisting(container, filePath, filesAdded, false, context)))
            {
                break;
            }
            
            if (filesAdded.Count == 0)
            {
                return null;
            }

            // Watchers approve the whole batch at once. A refusal removes the items from the tree
            // but leaves the copied files on disk.
            if (!RaiseItemsAdded(filesAdded.ToArray(), container))
            {
                RemoveFromProject(filesAdded.ToArray());
            }
            else
            {
                SaveProjectSilently();
            }

            ShowExplorer();

            if (refreshBrowser)
            {
                Refresh();
            }

            // RefreshProject loads a new Project object from disk, so the returned items belong to
            // the previous tree afterwards.
            if (refreshProject)
            {
                RefreshProject();
            }
            
            return filesAdded;
        }
        
        /// <summary>
        /// Async twin of AddExisting. An exception during the copies is caught and ends the loop,
        /// and whatever was added before it still goes to the watchers.
        /// </summary>
        public async Task<List<ProjectItem>> AddExistingAsync(ProjectItemFolder container, string[] filePaths, bool refreshBrowser = true, IFileContext context = null, bool refreshProject = true)
        {
            var filesAdded = new List<ProjectItem>();
            var containerPath = Project.GetPath(container);

            if (!CanAddNewItem(container, filePaths))
                return null;
                
            if (!CloudPath.IsCloudPath(containerPath) && 
                !await FilePath.DirectoryExistsAsync(containerPath))
            {
                await FilePath.CreateDirectoryAsync(containerPath, this.GetProjectContext());
                filesAdded.Add(container);
            }

            try
            {
                foreach (var filePath in filePaths)
                {
                    if (!await AddExistingAsync(container, filePath, filesAdded, false, context))
                    {
                        break;
                    }
                }
            }
            catch (Exception)
            {
                //Temporary fix to handle hundred plus PDF files at once.
            }

            if (filesAdded.Count == 0)
            {
                return null;
            }

            if (!RaiseItemsAdded(filesAdded.ToArray(), container))
            {
                RemoveFromProject(filesAdded.ToArray());
            }
            else
            {
                SaveProjectSilently();
            }

            ShowExplorer();

            if (refreshBrowser)
            {
                Refresh();
            }

            if (refreshProject)
            {
                await RefreshProjectAsync();
            }
            
            return filesAdded;
        }

        /// <summary>
        /// For each .pdf, .xmod or .mod file directly in the folder, writes a report model with the
        /// same name and the .rmd extension next to it, unless one is already listed. The new items
        /// go to the watchers as one batch.
        /// </summary>
        public List<ProjectItem> CreateRmdsForallPdfsunderthisfolder(ProjectItemFolder container)
        {
            var filesAdded = new List<ProjectItem>();

            var pdfFileNames = container.Members
                .Where(member =>
                    member is ProjectItemFile file &&
                    (string.Equals(Path.GetExtension(Project.GetPath(file)), ".pdf", StringComparison.OrdinalIgnoreCase) ||
                     string.Equals(Path.GetExtension(Project.GetPath(file)), ".xmod", StringComparison.OrdinalIgnoreCase) ||
                     string.Equals(Path.GetExtension(Project.GetPath(file)), ".mod", StringComparison.OrdinalIgnoreCase)))
                .Select(member => Project.GetPath(member as ProjectItemFile)).ToArray();

            foreach (var reportSourcePath in pdfFileNames)
            {
                var reportModelPath = Path.ChangeExtension(FilePath.Combine(Project.GetPath(container), FilePath.GetFileName(reportSourcePath)), ".rmd");

                if (container.Members.IndexOf(FilePath.GetFileName(reportModelPath)) >= 0)
                {
                    continue;
                }

                // PDFs get a new report model that points at the PDF as its sample file. The other
                // sources are loaded as report models and written out under the new name.
                if (Path.GetExtension(reportSourcePath) == ".pdf")
                {
                    CreateReportModelForPdf(reportSourcePath, reportModelPath);
                }
                else
                {
                    CreateReportModelForMonarch(reportSourcePath, reportModelPath);
                }

                var item = new ProjectItemFile { Name = FilePath.GetFileName(reportModelPath) };
                container.AddMember(item);
                filesAdded.Add(item);
            }

            void CreateReportModelForPdf(string reportSourcePath, string reportModelPath)
            {
                var udDocument = new UdDocument
                {
                    SampleFilePath = { UncPath = reportSourcePath },
                };

                SaveReportModel(udDocument, reportModelPath);
            }
            
            void CreateReportModelForMonarch(string xmodPath, string reportModelPath)
            {
                try
                {
                    var udDocument = new UdDocumentPersister().LoadXmlFromFile(xmodPath);
                    SaveReportModel(udDocument, reportModelPath);
                }
                catch (Exception)
                {
                }
            }

            void SaveReportModel(UdDocument udDocument, string reportModelPath1)
            {
                udDocument.Name = reportModelPath1;
                new UdDocumentPersister().SaveXmlToFile(udDocument, reportModelPath1);
            }

            if (filesAdded.Count == 0)
            {
                return null;
            }

            if (!RaiseItemsAdded(filesAdded.ToArray(), container))
            {
                RemoveFromProject(filesAdded.ToArray());
            }
            else
            {
                SaveProjectSilently();
            }

            ShowExplorer();

            Refresh();

            return filesAdded;
        }

        /// <summary>
        /// For each .ai file directly in the folder, deploys it, derives a tool name from its
        /// .catalog file and writes a template with the same name and the .atem extension, unless
        /// one is already listed. The new templates go to the watchers as one batch.
        /// </summary>
        public async Task<List<ProjectItem>> CreateTemplatesForAllAiFlowsUnderthisfolder(ProjectItemFolder container)
        {
            var filesAdded = new List<ProjectItem>();

            var files = container.Members.Where(member =>
                member is ProjectItemFile file &&
                string.Equals(Path.GetExtension(Project.GetPath(file)), ".ai", StringComparison.OrdinalIgnoreCase)).ToArray();
            var templates = files.Select(member => Project.GetPath(member as ProjectItemFile)).ToArray();
            // The tool list is shared across the loop and read when each template is created, so
            // each template lists the tools of every .ai file processed up to and including its
            // own.
            var mcps=new List<string>();
            var index = 0;
            foreach (var templatePath in templates)
            {
                // files and templates are parallel arrays in the same order, and index keeps them
                // aligned.
                await DeployFileAsync(files[index++] as ProjectItemFile);
                var reportModelPath = Path.ChangeExtension(FilePath.Combine(Project.GetPath(container), FilePath.GetFileName(templatePath)), ".atem");
                var catalogFile = templatePath+".catalog";
                var catalogDocument = new CatalogDocumentPersister().LoadXmlFromFile(catalogFile);
                var functionName = CatalogArtifactAiFunctionCallPathBuilder.BuildFunctionName(new ResourceCatalogPathHandler(catalogDocument).GetArtifactPath(catalogDocument.Name,catalogDocument.Namespace));
                if (!string.IsNullOrWhiteSpace(functionName))
                {
                    // Trailing hyphens are trimmed, so a function name "Agent-" becomes
                    // "Catalog.Agents.Agent".
                    mcps.Add("Catalog.Agents."+functionName.TrimEnd('-'));
                }
                if (container.Members.IndexOf(FilePath.GetFileName(reportModelPath)) >= 0)
                {
                    continue;
                }

                if (Path.GetExtension(templatePath).ToLower()==".ai")
                {
                    CreateTemplateFromDialog(templatePath, reportModelPath);
                }

                var item = new ProjectItemFile { Name = FilePath.GetFileName(reportModelPath) };
                container.AddMember(item);
                filesAdded.Add(item);
            }

            void CreateTemplateFromDialog(string reportSourcePath, string templatePath)
            {
                var udDocument = new AiTemplateDocument
                {
                    Template = AiTemplate.FromText("Template",
                        "Please call this catalog tool for testing",mcps),
                    
                };
                udDocument.Template.TemplateType = AiTemplateType.Invoke;
                SaveAiTemplate(udDocument, templatePath);
            }

            if (filesAdded.Count == 0)
            {
                return null;
            }

            if (!RaiseItemsAdded(filesAdded.ToArray(), container))
            {
                RemoveFromProject(filesAdded.ToArray());
            }
            else
            {
                SaveProjectSilently();
            }

            ShowExplorer();

            Refresh();

            return filesAdded;
        }

        private static void SaveAiTemplate(AiTemplateDocument aiTemplate, string templatePath)
        {
            aiTemplate.Name = templatePath;
            new AiTemplateDocumentPersister().SaveXmlToFile(aiTemplate, templatePath);
        }

        /// <summary>
        /// Deploys one artifact on a background thread under the name of the file plus
        /// "_Deployment", then starts monitoring without awaiting it. Errors are shown.
        /// </summary>
        private static async Task DeployFileAsync(ProjectItemFile selectedFile)
        {
            try
            {
                var orchestrator = new DeploymentOrchestrator();
                var deployment = orchestrator.SetDeploymentInitialInfo(selectedFile.Name + "_Deployment");
                deployment.UserConfigFilePath = string.Empty;
                var file = Project.Current.GetPath(selectedFile);
                await Task.Run(() => orchestrator.DeployArtifact(deployment, new[] { file }, true, true));
                MonitorDeployment(deployment);
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }

        /// <summary>
        /// Chooses the insertion-monitoring call by the monitor's runtime type and always stops the
        /// monitor in finally. Because it is async void, failures can only surface as the toast.
        /// </summary>
        private static async void MonitorDeployment(Deployment deployment)
        {
            RepositoryMonitorBase monitor = new CatalogArtifactMonitor();
            try
            {
                if (monitor is DeploymentMonitor deploymentMonitor)
                {
                    await deploymentMonitor.MonitorDeploymentInsertion(deployment);
                    return;
                }

                if (monitor is CatalogArtifactMonitor catalogArtifactMonitor)
                {
                    await catalogArtifactMonitor.MonitorCatalogArtifactInsertion(deployment, MonitorableItemTypes.CatalogArtifact);
                }
            }
            catch (Exception ex)
            {
                ToastNotification.ShowError(ex);
            }
            finally
            {
                monitor.StopMonitoring();
            }
        }

        /// <summary>
        /// Covers the formats automatic report-model creation accepts: PDF, Word, RTF and common
        /// image types.
        /// </summary>
        private static bool IsPdfOrWord(string filePath)
        {
            switch (filePath.GetFileType())
            {
                case FileType.Pdf:
                case FileType.Doc:
                case FileType.Docx:
                case FileType.Rtf:
                case FileType.Png:
                case FileType.Jpg:
                case FileType.Jpeg:
                case FileType.Tiff:
                case FileType.Bmp:
                case FileType.Gif:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Collects the supported files that exist, either the direct file members of a folder or
        /// the single file, and hands them to the report-model orchestrator. If there are none, an
        /// error is shown and an empty list is returned.
        /// </summary>
        public async Task<List<ProjectItem>> CreateReportModelsUsingSelmerelNorthStar(ProjectItem item, CancellationTokenSource tokenSource)
        {
            var filesAdded = new List<ProjectItem>();

            string[] pdfs;
            var isFromFolder = false;

            switch (item)
            {
                case ProjectItemFolder folder:
                    pdfs = folder.Members.Where(member => member is ProjectItemFile file && IsPdfOrWord(file.Name)).Select(member => Project.GetPath(member)).ToArray();
                    isFromFolder = true;
                    break;
                case ProjectItemFile file:
                    pdfs = [Project.GetPath(file)];
                    break;
                default:
                    pdfs = [];
                    break;
            }

            pdfs = pdfs.Where(path => FilePath.FileExists(path)).ToArray();

            if (!pdfs.Any())
            {
                InfoBoxWPF.ShowError(Messages.NoSupportedFileTypesExistInThisFolder.Text);
                return [];
            }

            var options = new AutoCreateReportModelOptions(tokenSource, isFromFolder, pdfs);
            var orchestrator = new AutoCreateReportModelOrchestrator(options);
            await orchestrator.CreateReportModelLayouts();

            if (filesAdded.Count == 0)
            {
                return [];
            }

            ShowExplorer();

            Refresh();

            return filesAdded;
        }

        /// <summary>
        /// The container must be the top folder, matched by exact path string, or a listed folder;
        /// otherwise it throws. A source directory that does not exist on disk is quietly ignored.
        /// </summary>
        void IProjectController.AddExistingDirectory(string containerPath, string existingFolderName, bool save)
        {
            ProjectItemFolder container;

            if (Project.GetPath(Project.TopFolder) == containerPath)
            {
                container = Project.TopFolder;
            }
            else if(GetProjectItem(containerPath) is ProjectItemFolder projectItemFolder)
            {
                container = projectItemFolder;
            }
            else
            {
                throw new TransferException(string.Format(Messages.CannotFindFolderP0InProject.Text, containerPath), null);
            }

            var sourcePath = FilePath.Combine(containerPath, existingFolderName);

            //if the folder doesn't exist in the file system, there's nothing to add
            if (!FilePath.DirectoryExists(sourcePath))
            {
                return;
            }

            AddExistingDirectory(container, existingFolderName, sourcePath, new List<ProjectItem>(), save);
        }

        /// <summary>
        /// Maps each deployable folder that contains .rmd files to those files' item paths. The key
        /// replaces the project directory with the top folder name up to its first dot, then turns
        /// backslashes into slashes and spaces and dots into underscores. For example, top folder
        /// "Sales.x" and folder "&lt;project dir&gt;\My Reports" give "Sales/My_Reports".
        /// </summary>
        public KeyedListDictionary GetProjectNamespaces(string startAtFolderName = null)
        {
            KeyedListDictionary result = new KeyedListDictionary();
            var folders = GetDeployableNamespaces(startAtFolderName).Distinct();

            foreach (var path in folders)
            {
                var topFolder = path == Project.Directory
                    ? Project.TopFolder
                    : Project.FindItem(path) as ProjectItemFolder;
                
                var functions = Project.GetFileItems(topFolder)
                                       .Where(item => string.Equals(FilePath.GetExtensionWithoutDot(item.Name), EnumProcessor.GetDescription(FileType.Rmd), StringComparison.InvariantCultureIgnoreCase))
                                       .Select(item => item.GetItemPath());

                if (functions.Any())
                {
                    //remove unnecessary parts (catalog) and replace space with underscore for deployment api usage internally
                    var className = path.Replace(Project.Directory, Project.TopFolder.Name.Split(".")[0])
                                        .Replace("\\", "/").Replace(" ", "_").Replace(".", "_");
                    result.Add(className, functions.ToList());
                }
            }

            return result;
        }

        /// <summary>
        /// A blank or unresolved start name becomes null, which leaves the choice of starting point
        /// to Project.GetDeployableFolderPaths.
        /// </summary>
        private string[] GetDeployableNamespaces(string startAtFolderName = null)
        {
            var startFolder = string.IsNullOrWhiteSpace(startAtFolderName)
                ? null
                : Project.FindItem(startAtFolderName) as ProjectItemFolder;

            return Project.GetDeployableFolderPaths(startFolder);
        }

        public void CleanReportMinerGeneratedJsonFiles()
        {
            AutoCreateReportModelOrchestrator.CleanJsonCache();
        }

        /// <summary>
        /// Rollback helper. It removes items from the tree only and leaves files on disk.
        /// </summary>
        private void RemoveFromProject(ProjectItem[] items)
        {
            foreach (var item in items)
            {
                Project.RemoveItem(item);
            }
        }

        /// <summary>
        /// Watchers refuse an add by throwing TransferException. The message is shown, and false
        /// stops the add before anything is copied.
        /// </summary>
        private bool CanAddNewItem(ProjectItemFolder container, string[] filePaths)
        {
            try
            {
                Watchers.CheckAdd(container, filePaths);
                return true;
            }
            catch (TransferException ex)
            {
                InfoBoxWPF.ShowError(ex);
                return false;
            }
        }
        
        /// <summary>
        /// Errors from generating shared connections for API files are shown rather than thrown.
        /// </summary>
        public void HandleCustomOptions(string[] filePaths, ProjectItemFolder SelectedFolder)
        {
            try
            {
                ShowMultipleCapiFileOptions(filePaths, SelectedFolder);
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }
        
        /// <summary>
        /// For each .capi file, loads the API set, records its path, creates its shared connection
        /// file and saves the set with that connection's name. Other paths and empty entries are
        /// skipped.
        /// </summary>
        private void ShowMultipleCapiFileOptions(string[] filePaths, ProjectItemFolder SelectedFolder)
        {
            foreach (var path in filePaths)
            {
                if (string.IsNullOrEmpty(path) || path.GetFileType() != FileType.RestApiSet)
                {
                    continue;
                }

                var apiSet = ApiPersistor.Load(path);
                apiSet.Fullpath = path;
                apiSet.ApiSharedConnection = CreateSactFile(apiSet);
                ApiPersistor.Save(apiSet);
            }
        }
        
        /// <summary>
        /// Returns the connection name the builder stored on the set, falling back to the set's
        /// title.
        /// </summary>
        private string CreateSactFile(RestApiSet apiSet)
        {
            ApiBrowserBuilder.CreateSharedActionFromCapiFile(apiSet);
            return apiSet?.ApiSharedConnection ?? apiSet?.Title;
        }

        /// <summary>
        /// Opens every shared REST API connection whose file name equals the given name plus a dot
        /// and the Sact enum name.
        /// </summary>
        public void OpenSharedConnection(string sharedConnectionName)
        {
            var path = JaldaLinContext.ProjectController?.GetAllSharedApiConnections();
            if (path == null)
            {
                return;
            }
            
            foreach (var item in path)
            {
                if (Path.GetFileName(item.Path).Equals(sharedConnectionName + "." + FileType.Sact.ToString()))
                {
                    JaldaLinContext.ProjectController?.OpenFile(item.Path);
                }
            }
        }

        /// <summary>
        /// Returns false only when the source is missing, which ends a batch. It returns true when
        /// the name is already listed, leaving it untouched, or after listing the file; the file is
        /// copied without overwrite unless it already sits in the container's directory.
        /// </summary>
        private bool AddExisting(ProjectItemFolder container, string filePath,
            List<ProjectItem> filesAdded, bool openFile = true, IFileContext context = null)
        {
            if (!FilePath.FileExists(filePath, context) && !FilePath.DirectoryExists(filePath, context))
                return false;

            var newPath = FilePath.Combine(Project.GetPath(container), FilePath.GetFileName(filePath));
            
            if (container.Members.IndexOf(FilePath.GetFileName(newPath)) >= 0)
                return true;
            
            if (!FilePath.AreFilePathsEqual(newPath, filePath))
            {
                FilePath.Copy(filePath, newPath, false, context);
            }
                
            if (openFile && IdeManager.Instance.GetDocumentWindowTypeForFile(newPath) != null)
            {
                IdeManager.Instance.CreateFileDocumentAndOpen(newPath);
            }

            // The item is named from the source file name, which is the same name used for the
            // copy.
            var item = new ProjectItemFile { Name = FilePath.GetFileName(filePath) };
            container.AddMember(item);
            filesAdded.Add(item);
            return true;
        }
        
        /// <summary>
        /// Async twin of the single-file AddExisting with the same return rules.
        /// </summary>
        private async Task<bool> AddExistingAsync(ProjectItemFolder container, string filePath,
            List<ProjectItem> filesAdded, bool openFile = true, IFileContext context = null)
        {
            var fileExists = await FilePath.FileExistsAsync(filePath, context);
            var dirExists = await FilePath.DirectoryExistsAsync(filePath, context);

            if (!fileExists && !dirExists)
                return false;

            var newPath = FilePath.Combine(Project.GetPath(container), FilePath.GetFileName(filePath));
            
            if (container.Members.IndexOf(FilePath.GetFileName(newPath)) >= 0)
                return true;
            
            if (!FilePath.AreFilePathsEqual(newPath, filePath))
            {
                await FilePath.CopyAsync(filePath, newPath, false, context);
            }
                
            if (openFile && IdeManager.Instance.GetDocumentWindowTypeForFile(newPath) != null)
            {
                IdeManager.Instance.CreateFileDocumentAndOpen(newPath);
            }

            var item = new ProjectItemFile { Name = FilePath.GetFileName(filePath) };
            container.AddMember(item);
            filesAdded.Add(item);
            return true;
        }

        /// <summary>
        /// Path-based wrappers. Each resolves the item with GetProjectItem and delegates to the
        /// overload of the same name that takes the item.
        /// </summary>
        public void Delete(string itemFilePath, bool allowRefresh = true)
        {
            var item = GetProjectItem(itemFilePath);
            Delete(item, allowRefresh);
        }

        public void Rename(string itemFilePath, ref string newName)
        {
            var item = GetProjectItem(itemFilePath);
            Rename(item, ref newName);
        }

        public void EditCopy(string itemFilePath)
        {
            var item = GetProjectItem(itemFilePath);

            if (item is not null)
            {
                EditCopy(item);
            }
        }

        public void EditCut(string itemFilePath)
        {
            var item = GetProjectItem(itemFilePath);

            if (item is not null)
            {
                EditCut(item);
            }
        }

        /// <summary>
        /// True only for a listed folder and only while a project-node packet is on the clipboard.
        /// </summary>
        public bool CanPaste(string destinationFolderPath)
        {
            var item = GetProjectItem(destinationFolderPath) as ProjectItemFolder;
            return item is not null && CanPaste(item);
        }

        public async Task EditPaste(string destinationFolderPath)
        {
            var item = GetProjectItem(destinationFolderPath) as ProjectItemFolder;

            if (item is not null)
            {
                await EditPaste(item);
            }
        }

        #region Project Tree Operations

        #region Delete

        /// <summary>
        /// The watchers must approve before the item leaves its parent. After approval the project
        /// is saved and optionally refreshed, and a refusal changes nothing.
        /// </summary>
        public void Delete(ProjectItem itemToRemove, bool allowRefresh = true)
        {
            if (RaiseItemsDeleted(new[] {itemToRemove}, itemToRemove.Parent))
            {
                itemToRemove.Parent.RemoveMember(itemToRemove.Name);
                SaveProjectSilently();
                if (allowRefresh)
                {
                    Refresh();
                }
            }
        }

        #endregion Delete

        #region Rename

        /// <summary>
        /// newName is by reference because CanRename may add the old extension to it. The node is
        /// renamed first and renamed back if the watchers refuse.
        /// </summary>
        public bool Rename(ProjectItem node, ref string newName)
        {
            if (!CanRename(node, ref newName))
                return false;

            var oldName = node.Name;
            RenameNode(node, newName);
            if (!RaiseItemRenamed(node, node.Parent, oldName))
            {
                node.Name = oldName;
                return false;
            }

            // Renaming the project file changes Project.Name, so ProjectFilePath is set from it
            // again to stay in sync.
            if (node.IsProjectFile)
            {
                ProjectFilePath = Project.Name;
            }

            SaveProjectSilently();
            Refresh();
            return true;
        }

        /// <summary>
        /// The parent's member lookup is keyed by name, so it must be rebuilt or the item would
        /// only be found under its old name.
        /// </summary>
        private void RenameNode(ProjectItem node, string newName)
        {
            node.Name = newName;
            if (node.Parent != null)
            {
                // rebuilt the nametable to ensure the item is always correct
                node.Parent.Members.RebuildNameHash();
            }
        }

        /// <summary>
        /// Validates a rename and may rewrite newName. A missing extension is copied from the old
        /// name, so "Load.df" renamed to "Load2" becomes "Load2.df". The file type must stay the
        /// same, mapping files need confirmation, and invalid file-name characters are rejected.
        /// </summary>
        private bool CanRename(ProjectItem node, ref string newName)
        {
            if (string.IsNullOrWhiteSpace(FilePath.GetExtension(newName)) &&
                !string.IsNullOrWhiteSpace(FilePath.GetExtension(node.Name)))
            {
                newName = FilePath.ChangeExtension(newName, FilePath.GetExtension(node.Name));
            }

            if (node.Name.GetFileType() != newName.GetFileType())
            {
                InfoBoxWPF.ShowMessage(Messages.CannotChangeFileExtensionWhileRenaming.Text);
                return false;
            }

            if ((FilePath.GetExtension(node.Name) == FileType.Mapping.GetExtention())
                && (InfoBoxWPF.ShowYesNo(Messages.ThisMayBreakExistingMappings_AreYouSureYouWantToContinue.Text) ==
                    MessageBoxResult.No))
            {
                return false;
            }

            if (newName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
            {
                InfoBoxWPF.ShowMessage(Messages.FileNameIsNotValid.Text);
                return false;
            }

            return true;
        }

        #region Cut/Copy/Paste Methods

        /// <summary>
        /// Captures both the physical and relative path of a node for the clipboard. EditPaste
        /// finds the item again by the relative path, so a packet stays usable only while the item
        /// stays at that location.
        /// </summary>
        public ProjectNodePacket BuildProjectNodePacket(ProjectItem node)
        {
            try
            {
                var physicalPath = Project.GetPath(node);
                var projectPath = Project.GetRelativePath(physicalPath);

                var packet = new ProjectNodePacket
                {
                    PhysicalPath = physicalPath,
                    ProjectPath = projectPath,
                    FileType = physicalPath.GetFileType(),
                    TreeNodePath = node,
                    IsDirectory = (node as ProjectItemFolder) != null
                };

                return packet;
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
                return null;
            }
        }

        #endregion Cut/Copy/Paste Methods

        #endregion Rename

        #endregion File Operations

        #region Monitoring

        /// <summary>
        /// Watches only the project file itself. A new monitor is created on each open, reload or
        /// project creation.
        /// </summary>
        private void SetupMonitor()
        {
            FileMonitor = new FileMonitor();
            FileMonitor.AddMonitor(ProjectFilePath);
            FileMonitor.FilesChanged += FileMonitor_FilesChanged;
        }

        /// <summary>
        /// Removes the watch on the current path from the current monitor, if there is one.
        /// </summary>
        private void ClearMonitor()
        {
            FileMonitor?.RemoveMonitor(ProjectFilePath);
        }

        /// <summary>
        /// Ignored while a project is loading. Otherwise the reload prompt runs on the tree's
        /// dispatcher, and because this handler is async void, errors are shown here.
        /// </summary>
        private async void FileMonitor_FilesChanged(object sender, FileMonitorEventArgs e)
        {
            try
            {
                if (ProjectLoading)
                    return;

                if (!ProjectTree.Dispatcher.CheckAccess())
                {
                    // InvokeAsync with an async lambda yields an operation wrapping a Task. The
                    // first await gets that Task, and the second waits for the prompt and reload
                    // to finish, so their exceptions reach the catch.
                    await await ProjectTree.Dispatcher.InvokeAsync(async () => await PerformOnChanged());
                    return;
                }

                await PerformOnChanged();
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }

        /// <summary>
        /// Asks whether to reload, with Yes as the default, and reopens the project without error
        /// boxes.
        /// </summary>
        private async Task PerformOnChanged()
        {
            // Checked again because a load may have started between the event and this call
            // running on the dispatcher.
            if (ProjectLoading)
                return;

            var result = InfoBoxWPF.ShowYesNo(System.Windows.Application.Current.MainWindow,
                string.Format(Messages.ProjectP0WasModifiedByAnotherProgramDoYouWishToReloadTheDocument.Text, ProjectFilePath),
                MessageBoxResult.Yes);
            if (result != MessageBoxResult.Yes)
            {
                return;
            }

            await OpenProjectAsync(ProjectFilePath, JaldaLinContext.Client.ResourceCatalogContext, true, showError: false);
        }

        #endregion Monitoring

        /// <summary>
        /// Hook for derived controllers, called whenever the project is cleared. It is empty here.
        /// </summary>
        protected virtual void CloseVersioningController()
        {
        }

        /// <summary>
        /// Empties the REST API browser only when that dockable window is registered.
        /// </summary>
        private void CleanApiBrowser()
        {
            if (IdeManager.Instance.DockableWindows.ContainsKey("RESTApiBrowser"))
            {
               ((ApiBrowsersControlWPF)IdeManager.Instance.GetDockableWindowInnerControl("RESTApiBrowser")).SafelyRemoveall(true);
            }
        }

        private void CleanVerifyWindow()
        {
            ((VerificationMessagesControlWPF)IdeManager.Instance.GetDockableWindowInnerControl("VerifyOutput"))?.ClearGrid();
        }       

        /// <summary>
        /// Rebuilds Project.OpenFiles from the IDE's file windows that show listed files. With
        /// close true it also closes each window that allows it, still recording its path. It
        /// returns the project's own list.
        /// </summary>
        private List<string> AddOpenFiles(bool close)
        {
            Project.OpenFiles.Clear();
            foreach (var window in IdeManager.Instance.GetDocuments())
            {
                if (!(window is DocumentWindowFileWPF fileWindow))
                    continue;

                string filePath = fileWindow.FilePath;

                if (string.IsNullOrWhiteSpace(filePath))
                    continue;

                if (Project.FindItem(filePath) == null) continue;
                
                if (close)
                {
                    if (window.CanCloseWindow)
                    {
                        window.CloseHolder();
                    }
                }

                Project.OpenFiles.Add(filePath);

            }

            return Project.OpenFiles;
        }

        /// <summary>
        /// Invalidates the archive's connection cache, redraws the tree and clears the explorer
        /// search. Calls from other threads use the blocking Invoke, so the refresh has finished
        /// when this returns.
        /// </summary>
        protected void Refresh(bool refreshPendingChanges = true)
        {
            void PerformRefresh()
            {

                if (_archive is LorlaviaArchive archive)
                {
                    archive.InvalidateFileConnectionInfosCache();
                }
                
                ProjectTree.RefreshView();
                ProjectControl.ClearSearch();
            }

            if (!ProjectTree.Dispatcher.CheckAccess())
            {
                ProjectTree.Dispatcher.Invoke(PerformRefresh);
                return;
            }

            PerformRefresh();
        }       

        /// <summary>
        /// Reloads the project from disk without asking watchers whether closing is allowed. It
        /// keeps the open documents and restores monitoring and search, and on CPException it drops
        /// the path from the MRU list and closes the project.
        /// </summary>
        public void RefreshProject(bool ChangeWindowToExplorer = true)
        {         
            try
            {
                ProjectLoading = true;
                // The file is loaded before the current project is torn down. A load failure goes
                // to the catch, which then closes the project.
                var project = Project.Load(ProjectFilePath, ExpandableFileTypes, null);
                project.Name = ProjectFilePath;
                project.ProjectFile = new ProjectItemFile(FilePath.GetFileName(project.Name));

                // Tears down the current project and returns the paths of its open documents,
                // whose windows stay open.
                var openFiles = GetOpenFiles(true);

                Project = project;
                // The self-assignment runs the setter, which writes the path into the newly loaded
                // project's Name.
                ProjectFilePath = ProjectFilePath;
                JaldaLinContext.Client.DataViewer.CurrentlyOpenProject = ProjectFilePath;
                // Search is switched off before the refresh and switched back on below, so the
                // index is rebuilt for the reloaded project.
                DisableAdvancedSearch();
                DisableSearchTextBox();
                Refresh();

                // Documents still open in the IDE are skipped, so only ones that had been closed
                // are reopened.
                OpenProjectFiles(openFiles);

                if (ChangeWindowToExplorer)
                {
                    ShowExplorer();
                }

                SetupMonitor();
               
                JaldaLinContext.Client.UserContext.AddMruInstance(Strings.ProjectMru, ProjectFilePath, ProjectFilePath);
                EnableSearchTextBox();

                if (IsAdvancedSearchFeatureEnabled)
                {
                    EnableAdvancedSearch(ProjectFilePath);
                }
            }
            catch (CPException ex)
            {
                InfoBoxWPF.ShowError(ex);
                JaldaLinContext.Client.UserContext.RemoveMruInstance(Strings.ProjectMru, ProjectFilePath);
                CloseProject();
            }
            finally
            {
                ProjectLoading = false;
            }
        }

        /// <summary>
        /// Async twin of RefreshProject with the load and document reopening awaited.
        /// AddExistingAsync and AddExistingDirectoryAsync end with it.
        /// </summary>
        public async Task RefreshProjectAsync(bool ChangeWindowToExplorer = true)
        {
            try
            {
                ProjectLoading = true;
                var project = await Project.LoadAsync(ProjectFilePath, ExpandableFileTypes, null);
                project.Name = ProjectFilePath;
                project.ProjectFile = new ProjectItemFile(FilePath.GetFileName(project.Name));

                var openFiles = GetOpenFiles(true);

                Project = project;
                ProjectFilePath = ProjectFilePath;
                JaldaLinContext.Client.DataViewer.CurrentlyOpenProject = ProjectFilePath;
                DisableAdvancedSearch();
                DisableSearchTextBox();
                Refresh();

                await OpenProjectFilesAsync(openFiles);

                if (ChangeWindowToExplorer)
                {
                    ShowExplorer();
                }

                SetupMonitor();
               
                JaldaLinContext.Client.UserContext.AddMruInstance(Strings.ProjectMru, ProjectFilePath, ProjectFilePath);
                EnableSearchTextBox();

                if (IsAdvancedSearchFeatureEnabled)
                {
                    EnableAdvancedSearch(ProjectFilePath);
                }
            }
            catch (CPException ex)
            {
                InfoBoxWPF.ShowError(ex);
                JaldaLinContext.Client.UserContext.RemoveMruInstance(Strings.ProjectMru, ProjectFilePath);
                CloseProject();
            }
            finally
            {
                ProjectLoading = false;
            }
        }

        /// <summary>
        /// A lighter close used by reloads: there is no watcher veto, no window closing and no
        /// search reset. It returns the paths of documents that were open, or an empty list when
        /// none could be collected.
        /// </summary>
        private List<string> GetOpenFiles(bool closeProjectFiles = true)
        {
            var openFiles = new List<string>();
            try
            {
                if (Project == null)
                    return openFiles;

                ClearMonitor();
                // we do this to clean current user name, just in case
                if (Project.TopFolder.IsCheckedOut)
                {
                    SaveProjectSilently();
                }

                if (closeProjectFiles)
                {
                    // Taken before Project is cleared. The returned list is the old project's own
                    // list and stays reachable through this local.
                    openFiles = AddOpenFiles(false);
                }
                
                Project = null;

                CloseVersioningController();

                JaldaLinContext.Client.DataViewer.CurrentlyOpenProject = string.Empty;
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }

            return openFiles;
        }


        /// <summary>
        /// Requires an open project. A path that is not found gives null, which the overload
        /// ignores.
        /// </summary>
        public void ExcludeFromProject(string fullPath)
        {
            ProjectItem item = Project.FindItem(fullPath);
            ExcludeFromProject(item);
        }

        /// <summary>
        /// Removes the node from the project through its parent and tells the watchers, without
        /// using their answer, then saves and refreshes. Null nodes and the top folder, which has
        /// no parent, are ignored.
        /// </summary>
        public void ExcludeFromProject(ProjectItem node)
        {
            try
            {
                if (node == null || node.Parent == null) return;

                var parent = node.Parent;
             
                parent.ExcludeFromProject(node);

                RaiseItemExcluded(new[] {node}, parent);

                SaveProjectSilently();
                Refresh();
            }
            catch (CPException ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }

        /// <summary>
        /// Puts a packet describing the node on the clipboard. EditPaste treats it as a copy unless
        /// EditCut marks it as a cut.
        /// </summary>
        public void EditCopy(ProjectItem node)
        {
            var packet = BuildProjectNodePacket(node);
            JaldaLinContext.Client.ClipboardManager.SetData(ProjectNodePacket.DragName, packet);
        }

        public void EditCut(ProjectItem node)
        {
            var packet = BuildProjectNodePacket(node);
            packet.Operation = ClipboardOperation.Cut;
            JaldaLinContext.Client.ClipboardManager.SetData(ProjectNodePacket.DragName, packet);
        }

        /// <summary>
        /// Paste targets must be folders, and a project-node packet must be on the clipboard.
        /// </summary>
        public bool CanPaste(ProjectItem node)
        {
            return node is ProjectItemFolder && JaldaLinContext.Client.ClipboardManager.IsPresent(ProjectNodePacket.DragName);
        }

        /// <summary>
        /// Walks up from the target through its ancestors, stopping before the root. For example,
        /// moving folder A into A/B checks B, then A, finds the source and refuses with an error.
        /// </summary>
        public bool CheckIfMovingParentFolderToItsChild(ProjectItem sourceNode, ProjectItemFolder targetNode)
        {
            for (ProjectItemFolder t = targetNode; t.Parent != null; t = t.Parent)
            {
                if (t != sourceNode) 
                    continue;
                InfoBoxWPF.ShowError(string.Format(Messages.CannotMoveParentFolderInsideTheChildFolder.Text));
                return true;
            }

            return false;
        }

        /// <summary>
        /// Moves an item under another folder, or under the folder containing a destination file.
        /// The watchers can refuse, which reverses the move; otherwise the tree node's catalog link
        /// is refreshed and the project saved.
        /// </summary>
        public void Move(ProjectItem sourceNode, ProjectItem destination)
        {
            //if the destination is a file move it into the folder containing the file
            var targetNode = (destination is ProjectItemFile)
                ? destination.Parent
                : (ProjectItemFolder) destination;

            if (CheckIfMovingParentFolderToItsChild(sourceNode, targetNode))
            {
                return;
            }
            
            if (sourceNode.Equals(targetNode))
            {
                return; // moving into same folder effectively no op.
            }

            var previousContainer = sourceNode.Parent;

            if (previousContainer == null)
            {
                return;
            }

            // The item is detached from its old parent first and attached to the target only when
            // no member of that name is already there.
            previousContainer.RemoveMember(sourceNode.Name);
            if (targetNode.Members.IndexOfFullPath(sourceNode.Name) == -1)
            {
                targetNode.AddMember(sourceNode);
            }

            if (!RaiseItemMoved(sourceNode, targetNode, previousContainer))
            {
                // reverse the change.
                targetNode.RemoveMember(sourceNode.Name);
                previousContainer.AddMember(sourceNode);
                return;
            }

            RefreshCatalogNode(sourceNode);
            SaveProjectSilently();
        }

        /// <summary>
        /// Moved file nodes recompute their catalog link, since the link depends on the file's
        /// location.
        /// </summary>
        private void RefreshCatalogNode(ProjectItem source)
        {
            if (ProjectTree.GetNode(source) is FileNodeWPF fileNode)
            {
                fileNode.ReassignCatalogNode();
            }
        }

        /// <summary>
        /// Stores regression properties on the project and writes the project file immediately.
        /// </summary>
        public void EditProperties(RegressionProperties properties)
        {
            Project.RegressionProperties = properties;
            SaveProjectSilently();
        }

        /// <summary>
        /// Pastes the clipboard's project node into a folder. A cut becomes a Move; a copy
        /// duplicates the file or directory according to the packet's IsDirectory flag and the
        /// item's actual kind. Errors are shown.
        /// </summary>
        public async Task EditPaste(ProjectItemFolder destinationNode)
        {
            try
            {
                if (!CanPaste(destinationNode))
                    return;

                var packet = JaldaLinContext.Client.ClipboardManager.GetData(ProjectNodePacket.DragName) as ProjectNodePacket;
                if(packet == null)
                    return;

                // The item is found again by its relative path in the current tree, so a packet
                // whose item has since been moved or deleted gives a message.
                var item = GetNodeForRelativePath(packet.ProjectPath);
                if (item == null)
                {
                    InfoBoxWPF.ShowMessage(string.Format(Messages.PasteFailed_PathP0DoesNotExist.Text,packet.PhysicalPath));
                    return;
                }

                if (packet.Operation == ClipboardOperation.Cut)
                {
                    Move(item, destinationNode);
                    return;
                }

                if(!packet.IsDirectory && item is ProjectItemFile fileNode)
                {
                    PasteFile(destinationNode, fileNode);
                }
                else if(packet.IsDirectory && item is ProjectItemFolder folderNode)
                {
                    await PasteDirectory(destinationNode, folderNode);
                }
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }

        /// <summary>
        /// Splits on the platform directory separator and walks from the top folder.
        /// </summary>
        private ProjectItem GetNodeForRelativePath(string projectPath)
        {
            var tokens = projectPath.Split(Path.DirectorySeparatorChar);
            var started = Project.TopFolder;
            return GetNodeForRelativePath(started, tokens, 0);          
        }

        /// <summary>
        /// Resolves one segment per call. It returns null when a segment is missing or a non-final
        /// segment is a file; for example, ["A", "b.df"] finds folder A and then b.df in it.
        /// </summary>
        private ProjectItem GetNodeForRelativePath(ProjectItemFolder node, string[] tokens, int startAt)
        {
            var current = GetChildNode(node, tokens[startAt]);

            if (current == null || tokens.Length == startAt + 1)
            {
                return current;
            }

            if (current is ProjectItemFolder projectItemFolder)
            {
                var child = projectItemFolder;
                return GetNodeForRelativePath(child, tokens, startAt + 1);
            }

            return null;
        }

        /// <summary>
        /// Scans the members in order and compares names exactly with ==, so the match is
        /// case-sensitive.
        /// </summary>
        private ProjectItem GetChildNode(ProjectItemFolder parentNode, string text)
        {
            foreach (ProjectItem item in parentNode.Members)
            {
                if (item.Name == text)
                {
                    return item;
                }
            }

            return null;
        }

        /// <summary>
        /// Collects every item the recursive paste lists and sends them to the watchers together. A
        /// refusal removes them from the tree and leaves the copied directory on disk.
        /// </summary>
        private async Task PasteDirectory(ProjectItemFolder destinationNode, ProjectItemFolder sourceNode)
        {
            var itemsAdded = new List<ProjectItem>();
            await PasteDirectory(destinationNode, sourceNode, itemsAdded);

            if (!RaiseItemsAdded(itemsAdded.ToArray(), destinationNode))
            {
                RemoveFromProject(itemsAdded.ToArray());
            }
            else
            {
                SaveProjectSilently();
            }
        }

        /// <summary>
        /// Copies a folder under a unique name inside the destination, then imports the copy
        /// recursively. It refuses to paste a folder into itself or into one of its descendants,
        /// and copies cloud paths with the cloud file manager.
        /// </summary>
        private async Task PasteDirectory(ProjectItemFolder destinationNode, ProjectItemFolder sourceNode, List<ProjectItem> itemsAdded)
        {
            var newDirectoryName = Project.GetUniqueName(destinationNode, sourceNode.Name, true);

            var fromPath = Project.GetPath(sourceNode);
            var destinationPath = FilePath.Combine(Project.GetPath(destinationNode), newDirectoryName);

            if (FilePath.IsSelfOrAncestor(fromPath, destinationPath))
            {
                InfoBoxWPF.ShowMessage(Messages.CannotPasteADirectoryIntoItselfOrItsDescendent.Text);
                return;
            }

            if (CloudPath.IsCloudPath(fromPath))
            {
                var fileManager = new CloudFileManager(null, ToastNotification.ShowError);
                var item = new FSItem { FullName = fromPath, Name = FilePath.GetFileName(fromPath), IsDirectory = true};
                await fileManager.PasteDirectory(item, destinationPath, CancellationToken.None);
            }
            else
            {
                FilePath.CopyDirectory(fromPath, destinationPath);
            }

            await AddExistingDirectoryAsync(destinationNode, newDirectoryName, destinationPath, itemsAdded);
        }

        /// <summary>
        /// Lists an existing directory as a folder, then adds its files and recurses into its
        /// subdirectories. Each folder is offered to the watchers on its own and removed from the
        /// tree if refused. With save set, the project is saved and fully reloaded.
        /// </summary>
        public bool AddExistingDirectory(ProjectItemFolder container, string name, string sourcePath, List<ProjectItem> itemsAdded, bool save = false)
        {
            try
            {
                if (!FilePath.DirectoryExists(sourcePath))
                {
                    InfoBoxWPF.ShowMessage(string.Format(Messages.SourceDirectoryP0DoesNotExist.Text, sourcePath));
                    return false;
                }

                // PerformAddFolder also creates the directory on disk. It already exists here,
                // because sourcePath is normally the container's directory plus the name.
                var directoryFolder = PerformAddFolder(container, name);
                if (!RaiseItemsAdded(new[] {directoryFolder}, container))
                {
                    container.RemoveMember(directoryFolder.Name);
                    return false;
                }

                foreach (var filePath in FilePath.GetFiles(sourcePath))
                {
                    if(!filePath.IsCatalogDocument())
                    {
                        // Catalog documents are not listed as items; PasteFile copies them
                        // alongside their files instead. Since each file already sits in the
                        // folder's directory, no copy is made.
                        AddExisting(directoryFolder, filePath, itemsAdded, false);
                    }
                  
                }

                // ReSharper disable once LoopCanBeConvertedToQuery
                foreach (var directoryPath in FilePath.GetDirectories(sourcePath))
                {
                    AddExistingDirectory(directoryFolder, FilePath.GetFileName(directoryPath), directoryPath,
                        itemsAdded);
                }

                if (save)
                {
                    SaveProjectSilently();
                    RefreshProject();
                }
                
                return true;
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
                return false;
            }
        }
        
        /// <summary>
        /// Async twin of AddExistingDirectory. Each directory's files go through the public batch
        /// AddExistingAsync, which asks the watchers and saves for that batch with refreshing
        /// turned off.
        /// </summary>
        public async Task<bool> AddExistingDirectoryAsync(ProjectItemFolder container, string name, string sourcePath, List<ProjectItem> itemsAdded, bool save = false)
        {
            try
            {
                if (!await FilePath.DirectoryExistsAsync(sourcePath))
                {
                    InfoBoxWPF.ShowMessage(string.Format(Messages.SourceDirectoryP0DoesNotExist.Text, sourcePath));
                    return false;
                }

                var directoryFolder = await PerformAddFolderAsync(container, name);
                if (!RaiseItemsAdded(new[] {directoryFolder}, container))
                {
                    container.RemoveMember(directoryFolder.Name);
                    return false;
                }

                var pathToAdd = await FilePath.GetFilesAsync(sourcePath);
                await AddExistingAsync(directoryFolder, pathToAdd.ToArray(), false, null, false);

                // ReSharper disable once LoopCanBeConvertedToQuery
                foreach (var directoryPath in await FilePath.GetDirectoriesAsync(sourcePath))
                {
                    await AddExistingDirectoryAsync(directoryFolder, FilePath.GetFileName(directoryPath), directoryPath,
                        itemsAdded);
                }
                
                if (save)
                {
                    SaveProjectSilently();
                    await RefreshProjectAsync();
                }
                
                return true;
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
                return false;
            }
        }

        /// <summary>
        /// Copies a file and its catalog file under a unique name in the destination and lists
        /// both. A missing source does nothing, and AddExisting does not copy again because the
        /// files are already in place.
        /// </summary>
        private void PasteFile(ProjectItemFolder destinationNode, ProjectItemFile sourceNode)
        {
            var newFileName = Project.GetUniqueName(destinationNode, sourceNode.Name, false);
            var newFilePath = FilePath.Combine(Project.GetPath(destinationNode), newFileName);
            var sourcePath = Project.GetPath(sourceNode);

            if (!FilePath.FileExists(sourcePath))
            {
                return;
            }

            FilePath.Copy(sourcePath, newFilePath, false, JaldaLinContext.GLobalFileContext);

            string catalogPath = CopyCatalogFile(sourcePath, newFilePath, JaldaLinContext.GLobalFileContext);
            AddExisting(destinationNode, string.IsNullOrWhiteSpace(catalogPath) ? [newFilePath] : [newFilePath, catalogPath]);
        }

        /// <summary>
        /// Copies the catalog file that belongs to the source, if there is one, to the matching
        /// catalog path of the new file. It returns that path, or an empty string when there is
        /// none.
        /// </summary>
        private string CopyCatalogFile(string sourcePath, string newFilePath, IFileContext context)
        {
            string catalogFilePath = ResourceCatalogPathHandler.GetCatalogFilePath(sourcePath);
            if (!FilePath.FileExists(catalogFilePath))
            {
                return "";
            }

            var newCatalogPath = ResourceCatalogPathHandler.GetCatalogFilePath(newFilePath);
            FilePath.Copy(catalogFilePath, newCatalogPath, false, context);
            return newCatalogPath;
        }

        /// <summary>
        /// Creates a new project and generates it in the project directory
        /// </summary>
        /// <param name="filePath">Project Path</param>
        /// <param name="throwExceptionOnError">
        /// When true, any exception gets thrown to the custom type project controller.
        /// This allows custom types to take a desired path when an exception is thrown, e.g. Regression Project
        /// </param>
        public void CreateNewIntegrationProject(string filePath, bool throwExceptionOnError = false)
        {
            CreateNewProject(filePath, ProjectType.Integration, throwExceptionOnError);
        }
        
        /// <summary>
        /// Closes any open project, which the user may refuse, validates the file name, writes an
        /// empty project of the given type and opens it, then adds the standard folders.
        /// CPException is shown, or rethrown when requested.
        /// </summary>
        internal void CreateNewProject(string filePath, ProjectType projectType, bool throwExceptionOnError = false)
        {
            void ValidateProjectFileName()
            {
                if (!Common.IsValidName(FilePath.GetFileNameWithoutExtension(filePath)))
                {
                    throw new CPException(Messages.InvalidProjectFileName.Text);
                }
            }

            try
            {
                if (Project != null && !CloseProject())
                {
                    return;
                }

                ValidateProjectFileName();

                var project = new Project();

                project.ProjectFile = new ProjectItemFile(FilePath.GetFileName(project.Name))
                    {ProjectType = projectType};

                // The chained assignment sets the controller's path and the project's name to the
                // same file path before it is saved.
                project.Name = ProjectFilePath = filePath;
                ProjectPersister persister = new();
                persister.SaveXmlToFile(project, filePath, this.GetProjectContext());
                Project = project;

                ShowExplorer();

                SetupMonitor();

                AddToMru();

                // false skips nothing here, since Refresh does not read the parameter.
                Refresh(false);

                // Each AddFolder saves and refreshes on its own, so the project file is written
                // once per standard folder.
                AddFolders();
            }
            catch (CPException ex)
            {
                if (throwExceptionOnError)
                {
                    throw;
                }

                InfoBoxWPF.ShowError(ex);
            }
        }
        
        /// <summary>
        /// Data-model projects get the standard folders from CreateNewProject plus the data
        /// warehousing folders and a parameters file.
        /// </summary>
        internal void CreateNewDataModelProject(string filePath)
        {
            try
            {
                CreateNewProject(filePath, ProjectType.DataWareHousing);

                AddDWAFolders();

                AddParametersFile();

                ShowExplorer();

                Refresh(false);
            }
            catch (CPException ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }

        internal void CreateNewVirtualizationProject(string filePath)
        {
            try
            {
                CreateNewProject(filePath, ProjectType.Virtualization);
                AddVirtualizationFolders();

                AddParametersFile();

                ShowExplorer();

                Refresh(false);
            }
            catch (CPException ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }

        internal void CreateNewRestApiProject(string filePath)
        {
            try
            {
                CreateNewProject(filePath, ProjectType.RestApi);

                AddRestApiFolders();

                ShowExplorer();

                Refresh(false);
            }
            catch (CPException ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }        
        
        internal void CreateNewRestClientProject(string filePath)
        {
            try
            {
                CreateNewProject(filePath, ProjectType.RestApiClient);

                AddRestApiClientFolders();

                ShowExplorer();

                Refresh(false);
            }
            catch (CPException ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }

        /// <summary>
        /// Finds the single top-level member whose name contains the parameters folder description,
        /// creates an empty config named after that description with the .cfg extension and lists
        /// it. Single throws unless exactly one member matches.
        /// </summary>
        internal void AddParametersFile()
        {
            // Add <source/dest>.cfg
            //We need a standard name for parameters config, especially for azure api generation
            var parameterFolderName = EnumProcessor.GetDescription(DwaFolders.ProjectFolderParameters);
            var folderName = Project.TopFolder.Members.Single(e => e.Name.Contains(parameterFolderName)).Name;
            var destPath = FilePath.Combine(Project.GetPath(Project.FindItem(folderName)), parameterFolderName + ".cfg");
            new DocumentTemplateConfigFile().CreateAndSaveEmptyDocument(destPath);
            AddExisting(Project.TopFolder.FindChildItem(folderName) as ProjectItemFolder, [destPath]);
        }

        internal void AddDWAFolders()
        {
            foreach (var descriptionEnum in EnumProcessor.GetDescriptions(typeof(DwaFolders)))
            {
                AddFolder(Project.TopFolder, descriptionEnum);
            }
        }
        
        /// <summary>
        /// Adds one top-level folder for each REST API folder enum value, using its description.
        /// Values marked IgnoreInProject are skipped and added elsewhere when needed.
        /// </summary>
        internal void AddRestApiFolders()
        {
            foreach (Enum folderEnum in EnumProcessor.GetAllValues(typeof(RestApiProjectFolders)))
            {
                //if it has custom Attributes we need to handle adding it specially and should be hidden
                var field = typeof(RestApiProjectFolders).GetField(folderEnum.ToString());
                var ignoreAttribute = field.HasAttribute(typeof(IgnoreInProject), true);
                if (ignoreAttribute)
                {
                    continue;
                }
                string description = EnumProcessor.GetDescription(folderEnum.GetType(), folderEnum);
                AddFolder(Project.TopFolder, description);
            }
        }

        internal void AddRestApiClientFolders()
        {
            foreach (var folderName in EnumProcessor.GetDescriptions(typeof(RestApiClientProjectFolders)))
            {
                AddFolder(Project.TopFolder, folderName);
            }
        }

        internal void AddVirtualizationFolders()
        {
            foreach (var descriptionEnum in EnumProcessor.GetDescriptions(typeof(VirtualizationFolders)))
            {
                AddFolder(Project.TopFolder, descriptionEnum);
            }
        }

        /// <summary>
        /// Adds every folder of the general Folders enum except the one described as Unknown.
        /// </summary>
        internal void AddFolders()
        {
            var descriptions = EnumProcessor.GetDescriptions(typeof(Folders));
            foreach (var description in descriptions)
            {
                if (description != EnumProcessor.GetDescription(Folders.Unknown))
                    AddFolder(Project.TopFolder, description);
            }
        }

        #region Open Files, Resources

        /// <summary>
        /// Opens a listed file with the project file context. Registered document types open in the
        /// IDE, .capi files are handed to the REST API browser, and anything else goes to the data
        /// viewer.
        /// </summary>
        internal async Task OpenFileAsync(ProjectItemFile file)
        {
            try
            {
                var filePath = Project?.GetPath(file);

                //handle flow files
                if (IdeManager.Instance.GetDocumentWindowTypeForFile(filePath) != null)
                {
                    await IdeManager.Instance.CreateFileDocumentAndOpenAsync(filePath, this.GetProjectContext());
                    return;
                }

                //handle .capi files
                if (filePath?.GetFileType() == FileType.RestApiSet)
                {
                    //service url was opening for the first time causing problems with subsequent activation button enable
                    IdeManager.Instance.ActivateDockableWindow("RESTApiBrowser");
                    var apiBrowser = ((IdeManagerWpf)IdeManager.Instance).DockManager.ToolWindows["RESTApiBrowser"]?.Content as ApiBrowsersControlWPF;
                    if (apiBrowser != null)
                    {
                        apiBrowser.ApiFilePathToLoad = filePath;
                    }
                    return;
                }

                JaldaLinContext.Client.DataViewer.OpenFile(filePath, this.GetProjectContext());

            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }

        /// <summary>
        /// Activates the explorer only when the dock windows allow automatic activation.
        /// </summary>
        internal  void ShowExplorer()
        {
            if (DockWindows.ShouldActivateDockableWindow)
            {
                IdeManager.Instance.ActivateDockableWindow("ProjectExplorer");
            }
        }

        /// <summary>
        /// Returns the physical paths, the keys of the project's path map, of the item and
        /// everything under it.
        /// </summary>
        internal IEnumerable<string> GetFilePaths(ProjectItem projectItem)
        {
            return Project.GetPathItems(projectItem).Keys;
        }

        /// <summary>
        /// A random file name plus a GUID under the top folder. The extension is the FileType
        /// member name as ToString returns it.
        /// </summary>
        private string GetFilePath(FileType fileType)
        {
            var tempName = Path.GetRandomFileName() + Guid.NewGuid();
            var type = fileType.ToString();
            var tempFile = FilePath.Combine(Project.GetPath(Project.TopFolder), $"{tempName}.{type}");
            return tempFile;
        }

        /// <summary>
        /// Saves the flow to a temp file now but posts the add and the temp cleanup to the UI
        /// dispatcher. The returned path therefore exists in the project only once that posted work
        /// has run.
        /// </summary>
        private string AddCrudFlow(RDataflowDocument crudFlow, string folder)
        {
            var tempFile = Path.Combine(TempFileManager.GetTempPath(), crudFlow.Name);
            crudFlow.Save(tempFile);
            System.Windows.Application.Current.Dispatcher.BeginInvoke(() =>
            {
                ((IProjectController)this).AddFile(tempFile, folder, true, "", true, false);
                FilePath.DeleteFileIfExists(tempFile);
            });
            return Path.Combine(folder, crudFlow.Name);
        }

        
        /// <summary>
        /// Writes a shared REST API connection into the shared folder and returns where it landed,
        /// or an empty string on failure. Dots are removed from the connection name to form the
        /// action name.
        /// </summary>
        public string AddUpdateRestApiSharedConnection(RestApiConnectInfo apiConnectInfo, RestApiSet apiSet = null, bool overwrite = false)
        {
            string location = string.Empty;
            var actionName = apiConnectInfo.Name.Replace(".", string.Empty) ?? ""; 

            try
            {
                string folder = ((IProjectController)this).AddSharedFolder("Shared Connections");
                if (string.IsNullOrWhiteSpace(folder))
                {
                    return string.Empty;
                }

                string fileName = GetFileName(overwrite, actionName, folder);
                SharedAction action = CreateSharedActionForApiConnection(apiConnectInfo, actionName, apiSet);
                location = AddToProject(folder, fileName, action);                
            }
            catch (Exception ex)
            {
                 InfoBoxWPF.ShowError(ex);
            }

            return location;
        }

        /// <summary>
        /// With overwrite set, the name is fixed and any listed file is replaced by AddFile.
        /// Otherwise a free or user-confirmed name is chosen.
        /// </summary>
        private string GetFileName(bool overwrite, string actionName, string folder)
        {
            if (!overwrite)
            {
                return GetUniqueFileName(folder, actionName);
            }
            string fileName = System.IO.Path.Combine(folder, actionName + FileType.Sact.GetExtention());
            return fileName;
        }

        /// <summary>
        /// If the plain name is listed and the user agrees to overwrite, the old file is deleted
        /// and the name reused. Otherwise a counter is appended, so "Api.sact" becomes "Api1.sact",
        /// then "Api2.sact".
        /// </summary>
        private string GetUniqueFileName(string folder, string actionName)
        {
            int counter = 0;
            var fileName = System.IO.Path.Combine(folder, actionName + FileType.Sact.GetExtention());

            if (((IProjectController)this).FileExists(fileName) &&
                InfoBoxWPF.ShowYesNo(string.Format(Messages.ConnectionImport_OverwriteApi_Confirm_P1.Text, actionName)) == MessageBoxResult.Yes)
            {
                ((IProjectController)this).DeleteFile(fileName);
                return FilePath.GetFileName(fileName);
            }

            while (((IProjectController)this).FileExists(fileName))
            {
                counter++;
                fileName = System.IO.Path.Combine(folder, actionName + counter.ToString() +
                                                          FileType.Sact.GetExtention());
            }

            return FilePath.GetFileName(fileName);
        }

        /// <summary>
        /// Builds a shared action with one REST API connection action. Its parameters are taken
        /// from the API set, or set to null when there is no set.
        /// </summary>
        private static SharedAction CreateSharedActionForApiConnection(RestApiConnectInfo apiConnectInfo, string actionName, RestApiSet apiSet = null)
        {
            var scDocument = new SharedAction();
            var connectionAction = new FlowDocumentItemAction("SharedRestApiConnection", actionName);
            var dataflowItemDataSharedRestApiConnection = (DataflowItemDataSharedRestApiConnection)connectionAction.ItemData;
            dataflowItemDataSharedRestApiConnection.ApiConnectInfo = apiConnectInfo;
            dataflowItemDataSharedRestApiConnection.ApiConnectInfo.Parameters = apiSet?.SharedConnectionParams;
            connectionAction.NodeBounds = new NodeBoundsInfo(new NodeBounds(0, 10, 0, 0));
            scDocument.AddAction(connectionAction);
            return scDocument;
        }

        private static SharedAction CreateSharedActionForSourceBrowser(FlowDocumentItemAction action)
        {
            var scDocument = new SharedAction();
            scDocument.AddAction(action);

            return scDocument;
        }

        #endregion

        /// <summary>
        /// Writes the API set into the project, or does nothing without a set or an open project.
        /// </summary>
        public void AddNewRestApi(RestApiSet apiSet, bool deleteExisting = false)
        {
            if (apiSet == null || Project == null)
            {
                return;
            }

            SaveUpdateRestApi(apiSet, deleteExisting);
        }

        /// <summary>
        /// Wraps the generator's single action in a new shared action named after it and flags it
        /// for automatic layout the next time it opens.
        /// </summary>
        private SharedAction GetNewSharedAction(IGenerateSharedAction sharedAction)
        {
            var sc = new SharedAction();
            sc.Name = sharedAction.Name;
            sc.Actions.Add(sharedAction.GetAction() as FlowDocumentItemAction);
            sc.AutoLayoutOnNextLoad = true;
            return sc;
        }

        /// <summary>
        /// Stores a generated shared action in the folder for its source type and returns its
        /// location. With checkExisting, an already listed file of the same name is returned
        /// instead of writing a new one.
        /// </summary>
        private string AddSharedActionToProject(SourceType type, SharedAction sharedAction, bool checkExisting = false, bool refreshBrowser = true)
        {
            var folder = GetSharedSourceFolderName(type, refreshBrowser);
            if (checkExisting)
            {
                var existingfile = CheckExistingItem(folder, sharedAction.Name, ".Sact");
                if (existingfile != null)
                {
                    return existingfile;
                }
            }
            // Looks the action up by the shared action's name, which GetNewSharedAction gave it.
            var sharedConnection = sharedAction.Actions[sharedAction.Name];
            // A name wrapped in underscores is replaced by one the connection's item data
            // provides; other names are used as they are.
            var connectionName = sharedAction.Name.StartsAndEndsWith("_")
                ? sharedConnection.ItemData.GetNameForSharedAction()
                : sharedAction.Name;
            var connectionFileName = GetUniqueFileName(folder, connectionName, ".Sact");
            return AddToProject(folder, connectionFileName, sharedAction, refreshBrowser);
        }

        /// <summary>
        /// Database-table and SQL-query sources go to the connections folder, and everything else
        /// goes to the shared sources folder. An existing folder is matched by prefix, and one is
        /// created when none exists.
        /// </summary>
        private string GetSharedSourceFolderName(SourceType type, bool refreshBrowser = true)
        {
            var folderName = (type == SourceType.DatabaseTable || type == SourceType.SQLQuery) ? Strings.ProjectFolderConnections : Strings.ProjectFolderSharedSources;
            if (!((IProjectController)this).FolderExistsWithPrefix(folderName))
            {
                return AddFolder(Project?.TopFolder, folderName)?.Name;
            }
            return GetProjectItemWithPrefix(folderName)?.Name;
        }

        /// <summary>
        /// Builds the expected physical path of a file in a top-level folder and returns it only
        /// when that file is listed.
        /// </summary>
        private string CheckExistingItem(string folderName, string fileName, string extension)
        {
            var folderPath = FilePath.Combine(Project.GetPath(Project.TopFolder), folderName);
            var expectedLocation = FilePath.Combine(folderPath, fileName) + extension;
            if (((IProjectController)this).FileExists(expectedLocation))
                return expectedLocation;
            return null;
        }

        /// <summary>
        /// Shows the configuration wizards first unless showWizard is false. Cancelling them
        /// returns an empty string and writes nothing.
        /// </summary>
        public string AddNewSharedSource(IGenerateSharedAction sharedAction, bool showWizard = true, bool checkExisting = false, bool refreshBrowser = true)
        {
            var sc = GetNewSharedAction(sharedAction);

            bool ShowWizard() => !showWizard
                                 || SharedSourceGenerationHelper.ShowConfigurationWizards(sc);

            if (!ShowWizard())
                return string.Empty;

            return AddSharedActionToProject(sharedAction.Type, sc, checkExisting, refreshBrowser);
        }

        /// <summary>
        /// Call this when you know all the configuration details about the connection.
        /// This function explicitly avoids showing the configuration wizard.
        /// </summary>
        /// <param name="sharedAction"></param>
        /// <returns></returns>
        public string AddNewSharedSourceWithoutWizard(IGenerateSharedAction sharedAction)
        {
            //create a shared source
            var sc = GetNewSharedAction(sharedAction);

            return AddSharedActionToProject(sharedAction.Type, sc);
        }       
        
        /// <summary>
        /// Refuses, with a validation message, when the set's current path is already a listed
        /// file; otherwise it writes the set through SaveUpdateRestApi.
        /// </summary>
        public void AddUpdateRestApi(RestApiSet apiSet, bool deleteExisting = false)
        {
            if (apiSet == null || Project == null)
            {
                return;
            }

            GetCapiPath(apiSet);

            if (JaldaLinContext.ProjectController.FileExists(apiSet.Fullpath))
            {
                InfoBoxWPF.ShowValidation(Messages.AProjectMustBeOpenToExecuteThisCommandAndAPIFlowShouldBePartOfTheProject.Text);
                return;
            }
            
            SaveUpdateRestApi(apiSet, deleteExisting);
        }
        
        /// <summary>
        /// Serializes the API set to XML in its target folder and lists it. A missing target folder
        /// gives a validation message, and deleteExisting removes the listed file first.
        /// </summary>
        public void SaveUpdateRestApi(RestApiSet apiSet, bool deleteExisting = false)
        {
            var path = GetCapiPath(apiSet);

            if (path.projectItem == null)
            {
                InfoBoxWPF.ShowValidation(Messages.FileHasBeenDeleted.Text);
                return;
            }

            var fullPath = FilePath.Combine(Project.GetPath(path.projectItem), path.fileName);

            if (deleteExisting)
            {
                DeleteCurrentFile(fullPath);
            }

            apiSet.Fullpath = fullPath;

            XmlConverter.ClassObjectToXmlFile(apiSet, fullPath);

            // The file was written in place, so AddExisting does not copy it and only lists it if
            // it is new.
            AddExisting(path.projectItem as ProjectItemFolder, [fullPath]);
        }
        
                               
        private void DeleteCurrentFile(string fullPath)
        {
            if (((IProjectController)this).FileExists(fullPath))
                ((IProjectController)this).DeleteFile(fullPath);
        }

        /// <summary>
        /// Uses the set's own directory and file name when it has a path; the project directory
        /// itself means the top folder. Otherwise it uses the title plus the .capi extension in the
        /// REST API folder, which is created on demand.
        /// </summary>
        private (ProjectItem projectItem, string fileName) GetCapiPath(RestApiSet apiSet)
        {
            if (!string.IsNullOrEmpty(apiSet.Fullpath))
            {
                var directoryName = FilePath.GetDirectoryName(apiSet.Fullpath);
                var projectPath = Project.GetPath(Project.TopFolder);

                var projectItem = (directoryName == projectPath) 
                    ? Project.TopFolder
                    : Project.FindItem(FilePath.GetDirectoryName(apiSet.Fullpath));
                var fileName = FilePath.GetFileName(apiSet.Fullpath);

                return (projectItem, fileName);
            }
            
            var apiPath = apiSet.Title + FileType.RestApiSet.GetExtention();
            var folder = GetRestApiFolder();
            return (Project.FindItem(folder), apiPath);
        }
        
        /// <summary>
        /// Returns the physical path of the REST API folder. It tries the base name, then the base
        /// name with 1, 2 and so on appended, skipping names that exist on disk but are not listed,
        /// and creates the first one that is free.
        /// </summary>
        public string GetRestApiFolder()
        {
            int counter = 0;
            var restApiFolder = Strings.ProjectFolderRestApis + (counter == 0 ? "" : counter.ToString());
            var path = FilePath.Combine(Project.GetPath(Project.TopFolder), restApiFolder);

            while (true)
            {
                if (Project.FindItem(path) != null)
                {
                    return path;
                }
                
                if (FilePath.DirectoryExists(path))
                {
                    counter++;
                }
                else
                {
                    AddFolder(Project.TopFolder, restApiFolder);
                    break;
                }

                restApiFolder = Strings.ProjectFolderRestApis + (counter == 0 ? "" : counter.ToString());
                path = FilePath.Combine(Project.GetPath(Project.TopFolder), restApiFolder);
            }

            return path;
        }

        /// <summary>
        /// Loads every shared-action file on disk and keeps those whose item data is a REST API
        /// connection. Each file is fully loaded, so the cost grows with the number of shared
        /// actions.
        /// </summary>
        public List<SharedResourceFilePath> GetAllSharedApiConnections()
        {
            var generated = new List<SharedResourceFilePath>();
            if (Project is null)
            {
                return generated;
            }
            
            foreach (var item in FindFilesForExtension(FileType.Sact.GetExtention()))
            {
                if (!FilePath.FileExists(item.Path))
                {
                    continue;
                }

                var sharedAction = new SharedActionPersister().LoadXmlFromFile(item.Path);

                if (sharedAction is SharedAction && sharedAction.ItemData is DataflowItemDataSharedRestApiConnection)
                {
                    generated.Add(item);
                }
            }

            return generated;
        }
        
        /// <summary>
        /// Same scan as GetAllSharedApiConnections, keeping LLM connections.
        /// </summary>
        public List<SharedResourceFilePath> GetAllSharedLlmConnections()
        {
            var generated = new List<SharedResourceFilePath>();
            if (Project is null)
            {
                return generated;
            }
            
            foreach (var item in FindFilesForExtension(FileType.Sact.GetExtention()))
            {
                if (!FilePath.FileExists(item.Path))
                {
                    continue;
                }

                var sharedAction = new SharedActionPersister().LoadXmlFromFile(item.Path);

                if (sharedAction is SharedAction && sharedAction.ItemData is DataflowItemDataSharedLLMConnection)
                {
                    generated.Add(item);
                }
            }

            return generated;
        }
        
        /// <summary>
        /// Same scan again, keeping REST endpoint connections.
        /// </summary>
        public List<SharedResourceFilePath> GetAllSharedEndPointConnections()
        {
            var generated = new List<SharedResourceFilePath>();
            if (Project is null)
            {
                return generated;
            }
            
            foreach (var item in FindFilesForExtension(FileType.Sact.GetExtention()))
            {
                if (!FilePath.FileExists(item.Path))
                {
                    continue;
                }

                var sharedAction = new SharedActionPersister().LoadXmlFromFile(item.Path);

                if (sharedAction is SharedAction && sharedAction.ItemData is DataflowItemDataSharedRestEndPointConnection)
                {
                    generated.Add(item);
                }
            }

            return generated;
        }

        /// <summary>
        /// Returns the REST API connection details from the first shared-action file whose name
        /// without extension equals the given name exactly. Files of other connection kinds are
        /// skipped, and null comes back when nothing matches.
        /// </summary>
        public RestApiConnectInfo GetApiSharedConnection(string apiSharedConnectionName)
        {
            RestApiConnectInfo apiConnectInfo = null;
            
            if (Project is null)
            {
                return apiConnectInfo;
            }

            foreach (var item in FindFilesForExtension(FileType.Sact.GetExtention()))
            {
                if (!FilePath.FileExists(item.Path))
                {
                    continue;
                }

                var sharedAction = new SharedActionPersister().LoadXmlFromFile(item.Path);

                if (sharedAction is not SharedAction || sharedAction.ItemData is not DataflowItemDataSharedRestApiConnection connectInfo)
                {
                    continue;
                }
                
                if (FilePath.GetFileNameWithoutExtension(item.Path) == apiSharedConnectionName)
                {
                    apiConnectInfo = connectInfo.ApiConnectInfo;
                    break;
                }
            }

            return apiConnectInfo;
        }
        
        /// <summary>
        /// Same lookup for LLM connections. The item data itself is returned as the connection.
        /// </summary>
        public ILLMConnection GetLLMSharedConnection(string llmSharedConnection)
        {
            ILLMConnection connection = null;
            
            if (Project is null)
            {
                return connection;
            }

            foreach (var item in FindFilesForExtension(FileType.Sact.GetExtention()))
            {
                if (!FilePath.FileExists(item.Path))
                {
                    continue;
                }

                var sharedAction = new SharedActionPersister().LoadXmlFromFile(item.Path);

                if (sharedAction is not SharedAction || sharedAction.ItemData is not DataflowItemDataSharedLLMConnection connectInfo)
                {
                    continue;
                }
                
                if (FilePath.GetFileNameWithoutExtension(item.Path) == llmSharedConnection)
                {
                    connection = connectInfo;
                    break;
                }
            }

            return connection;
        }
        
        
        /// <summary>
        /// Same lookup for REST endpoint connections, returning their endpoint details.
        /// </summary>
        public RestEndpointConnectInfo GetEndpointConnection(string connectionName)
        {
            RestEndpointConnectInfo connection = null;
            
            if (Project is null)
            {
                return connection;
            }

            foreach (var item in FindFilesForExtension(FileType.Sact.GetExtention()))
            {
                if (!FilePath.FileExists(item.Path))
                {
                    continue;
                }

                var sharedAction = new SharedActionPersister().LoadXmlFromFile(item.Path);

                if (sharedAction is not SharedAction || sharedAction.ItemData is not DataflowItemDataSharedRestEndPointConnection connectInfo)
                {
                    continue;
                }
                
                if (FilePath.GetFileNameWithoutExtension(item.Path) == connectionName)
                {
                    connection = connectInfo.ApiEndpointConnectInfo;
                    break;
                }
            }

            return connection;
        }

        #region ProjectObserver

        /// <summary>
        /// Signature of OnAfterProjectOpened. It is raised only by OpenProject and
        /// OpenProjectAsync, not by reloads or new-project creation.
        /// </summary>
        public delegate void AfterProjectOpened(Project project);

        /// <summary>
        /// Lets RaiseItemsAdded pass itself to Dispatcher.Invoke.
        /// </summary>
        private delegate bool ProgressRaiseItemsAdded(ProjectItem[] items, ProjectItemFolder container);

        public ProjectController.AfterProjectOpened OnAfterProjectOpened;
        /// <summary>
        /// Once set by EnableAdvancedSearchFeature, every later open and reload switches advanced
        /// search back on.
        /// </summary>
        public bool IsAdvancedSearchFeatureEnabled;

        /// <summary>
        /// Asks the watchers to accept newly added items. Off the UI thread, the call is repeated
        /// on the tree's dispatcher through a blocking Invoke.
        /// </summary>
        public bool RaiseItemsAdded(ProjectItem[] items, ProjectItemFolder container)
        {
            if (!ProjectTree.Dispatcher.CheckAccess())
            {
                // If the current thread is not the UI thread, progress must be reported with Invoke
                ProjectTree.Dispatcher.Invoke(new ProgressRaiseItemsAdded(RaiseItemsAdded), items, container);
                return true;
            }

            return Watchers.Added(items, container); 
        }

        public bool RaiseItemModified(ProjectItem item)
        {
            return Watchers.Modified(item);
        }

        /// <summary>
        /// Callers treat false from these pass-throughs as a veto and leave or restore the tree.
        /// </summary>
        public bool RaiseItemsDeleted(ProjectItem[] items, ProjectItemFolder container)
        {
            return Watchers.Deleted(items, container);
        }

        public bool RaiseItemRenamed(ProjectItem item, ProjectItemFolder container, string previousName)
        {
            return Watchers.Renamed(item, container, previousName);
        }

        public bool RaiseItemMoved(ProjectItem item, ProjectItemFolder container, ProjectItemFolder previousContainer)
        {
            return Watchers.Moved(item, container, previousContainer);
        }

        public bool RaiseItemExcluded(ProjectItem[] item, ProjectItemFolder container)
        {
            return Watchers.Excluded(item, container);
        }

        /// <summary>
        /// With refreshTree set, the whole tree is redrawn. Otherwise only the nodes of the given
        /// items update their state, and items with no node are skipped.
        /// </summary>
        public void RaiseItemStatusChanged(Dictionary<string, ProjectItem> projectItems, bool refreshTree = false)
        {
            if (refreshTree)
            {
                ProjectTree.RefreshView();
                return;
            }
            var nodes = projectItems.Values.Select(projectItem => ProjectTree.GetNode(projectItem));
            foreach (var treeNode in nodes)
            {
                treeNode?.UpdateState();
            }
        }

        #endregion

        /// <summary>
        /// Rewrites the shared-item paths in every flow or data-model document under the folder so
        /// they are relative to the project file's directory.
        /// </summary>
        internal void ResetRelativePaths(ProjectItemFolder folder)
        {
            foreach (var item in Project.GetPathItems(folder))
            {
                ResetRelativePaths(item.Key);
            }
        }

        /// <summary>
        /// Other file types are left untouched. Each matching document is loaded, has its paths
        /// reset and is saved in place.
        /// </summary>
        private void ResetRelativePaths(string filePath)
        {
            if (!filePath.IsFlowDocument() && !filePath.IsDataModelDocument())
            {
                return;
            }
            var flowDocument = FlowDocument.Load(filePath, this.GetProjectContext());
            flowDocument.ResetSharedItemPaths(filePath, FilePath.GetDirectoryName(ProjectFilePath));
            flowDocument.Save(filePath);
        }

    }
}
