using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using DataflowItemDataRestEndpointErrorHandler = Selmerel.DataTransfer.REST.DataflowItemDataRestEndpointErrorHandler;
using Selmerel.Persistence;
using Rebex.IO.Compression;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Selmerel.Core.Files;
using Selmerel.Events.ErrorEvents;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer.Server
{
    /// <summary>
    /// Cloud Enabled Archive
    /// </summary>
    public abstract class LorlaviaArchive : ProcessorBase, IProjectContext
    {
        #region Constants

        internal const string STR_ProjectInfoFile = "__ProjectInfo";
        internal const string STR_MapFile = "__FileMap";
        internal const string STR_DisplayNameMap = "__DisplayNameMap";
        internal const string STR_FilePath = "FILEPATH";
        internal const string STR_Version = "VERSION";

        private const string STR_ArchiveSeparator = "::";
        
        #endregion

        #region Members

        private IServerComponentHost _host;
        private SharedItemsManager _sharedItemsManager;
        private ConfigFile _configFile = null;
        private FileConnectionInfos _fileConnectionInfos = null;

        #endregion

        /// <summary>
        /// The REST endpoint error handler actions held in the archive's flows. Every flow file is
        /// loaded to find them.
        /// </summary>
        public IEnumerable<FlowDocumentItemAction> RestEndpointErrorHandlers =>
            GetFileList(FileType.Flow)
                .SelectMany(item => FlowDocument.Load(item, this).Actions)
                .Where(action => action.ItemData is DataflowItemDataRestEndpointErrorHandler);

        public virtual IEnumerable<SharedItemInfo> SharedItemInfos
        {
            get
            {
                // Every Flow file is fully loaded to inspect its first action, so enumerating this
                // is costly on large archives.
                foreach (var item in GetFileList(FileType.Flow))
                {
                    var loadedDoc = FlowDocument.Load(item, this);

                    var firstAction = loadedDoc.Actions.FirstOrDefault();
                    if (firstAction == null)
                    {
                        continue;
                    }

                    // Only flows whose first action is a shared source or detached are yielded;
                    // empty flows are skipped.
                    if (!(firstAction.ItemData is ISharedSource) && !firstAction.IsDetached)
                    {
                        continue;
                    }

                    var sdrInfo = new SharedItemInfo(this)
                    {
                        FileName = System.IO.Path.GetFileName(item),
                        ActionTemplateName = FlowItemDataExtensionMethods.GetTemplateName(firstAction.ItemData),
                        FilePath = item,
                        IsDetached = firstAction.IsDetached,
                    };
                    yield return sdrInfo;
                }

                // ReportMining and Dataprep files are yielded without being loaded, and each is
                // listed as shared.
                foreach (var item in GetFileList(FileType.ReportMining))
                {
                    var sdrInfo = new SharedItemInfo(this)
                    {
                        FileName = System.IO.Path.GetFileName(item),
                        ActionTemplateName = "ReportMining",
                        FilePath = item
                    };

                    yield return sdrInfo;
                }

                foreach (var item in GetFileList(FileType.Dp))
                {
                    var sdrInfo = new SharedItemInfo(this)
                    {
                        FileName = System.IO.Path.GetFileName(item),
                        ActionTemplateName = "Dataprep",
                        FilePath = item
                    };

                    yield return sdrInfo;
                }
            }
        }

        public IServerComponentHost Host
        {
            get
            {
                return _host;
            }
            set
            {
                _host = value;
                // The host is passed on only once the shared items manager exists; otherwise
                // SharedItemsProvider copies it when it first creates the manager.
                if (_sharedItemsManager != null)
                {
                    ((SharedItemsManager)SharedItemsProvider).Host = value;
                }
            }
        }

        /// <summary>
        /// Dispaly name map. Maps Archive Path to Dispaly Path.
        /// </summary>
        private readonly Dictionary<string, string> DisplayNameMap = new Dictionary<string, string>(JaldaLinContext.Comparers.CaseInsensitiveComparer);

        /// <summary>
        /// File Map. Maps File Path to Memory Stream Key (in archive)
        /// </summary>
        protected readonly Dictionary<string, string> FileMap = new Dictionary<string, string>(JaldaLinContext.Comparers.CaseInsensitiveComparer);

        /// <summary>
        /// Archive Info. Contains $FilePath$, $Version$
        /// </summary>
        public readonly Dictionary<string, string> ProjectInfo = new Dictionary<string, string>(JaldaLinContext.Comparers.CaseInsensitiveComparer);

        public PersistableFileCache PersistableFileCache { get; set; } = LorlaviaArchiveCache.CreateCache();

        #region Constructors

        protected LorlaviaArchive(string path, bool isReadonly, bool isRunTime = false)
        {
            Path = path;
            IsReadOnly = isReadonly;
            IsRunTime = isRunTime;
        }

        protected LorlaviaArchive(string path, string configFilePath, bool isReadonly, bool isRunTime = false) : this(path, isReadonly, isRunTime)
        {
            ConfigFilePath = configFilePath;
        }

        /// <summary>
        /// Factory method to create a "car" file.
        /// </summary>
        /// <exception cref="ArgumentNullException"></exception>
        /// <exception cref="TransferException"></exception>
        public static LorlaviaArchive Create(string archivePath, string cfgPath = null, bool isReadonly = true, bool isRunTime = false, IServerComponentHost host = null, IFileContext fileContext = null)
        {
            if (string.IsNullOrWhiteSpace(archivePath))
            {
                throw new ArgumentNullException("archivePath");
            }

            // Read-only archives must already exist, except cloud paths, which are not checked
            // here.
            if (isReadonly && !FilePath.FileExists(archivePath) && !CloudPath.IsCloudPath(archivePath))
            {
                throw new TransferException(string.Format(Messages.ArchiveP0DoesNotExist.Text, archivePath));
            }

            var fileType = archivePath.GetFileType();

            switch (fileType)
            {
                // A SqlEngine path gets a project-backed archive; the cfg path, read-only flag,
                // host and file context are not passed to it.
                case FileType.SqlEngine:
                    return new LorlaviaArchiveProject(archivePath, isRunTime);

                default:
                    return new LorlaviaArchiveSqlite(archivePath, cfgPath, isReadonly, isRunTime, fileContext) { Host = host };
            }
        }

        #endregion Constructors

        private bool IsReadOnly { get; }

        private string ConfigFilePath { get; }

        public string Path { get; }

        public bool IsRunTime { get; }

        private static bool IsProjectClosed => JaldaLinContext.Client.ProjectController == null ||
                                               string.IsNullOrWhiteSpace(
                                                   JaldaLinContext.Client.ProjectController.CurrentProjectPath);

        /// <summary>
        /// Builds an archive independently without a project, for the specified dependents of specified item
        /// </summary>
        /// <param name="dependentName">Name of the dependent file in the archive</param>
        /// <param name="archiveFile">Archive output path to be built</param>
        /// <param name="dependentsOfItem">Name of file to build in the archive</param>
        public static void BuildIndependent(string dependentName, string archiveFile, string dependentsOfItem)
        {
            var builder = new LorlaviaArchiveBuilder(null, archiveFile);
            builder.BuildIndependent(dependentName, dependentsOfItem);
        }

        /// <summary>
        /// Creates a Cloud Enabled Archive
        /// </summary>
        /// <param name="projectFile">Project file to build archive with</param>
        /// <param name="archiveFile">Archive Name</param>
        /// <param name="verifyFiles">True to include broken dependent items</param>
        /// <param name="progressDelegate">Progress delegate</param>
        public static ProjectErrorInfo Build(string projectFile, string archiveFile, string dependentsOfItem = null, bool verifyFiles = false, EventHandler<ProgressEventArgs> progressDelegate = null)
        {
            var builder = new LorlaviaArchiveBuilder(projectFile, archiveFile);
            if (progressDelegate != null)
            {
                builder.Progress += progressDelegate;
            }

            return builder.Build(dependentsOfItem, verifyFiles);
        }

        public static byte[] BuildArchiveForFlowAndDependencies(string flowPath, FlowDocument resolvedDoc)
        {
            // Returns null when the server can reach the project files itself, so the job carries
            // no archive bytes.
            if (DependentsAreAccessible(flowPath))
            {
                return null; //we don't need to add flow in the carc, if the dependents are accessible.
            }

            var archiveInfo = GetTempCarArchiveInfo(resolvedDoc);

            var builder = new LorlaviaArchiveBuilder(archiveInfo);

            // Shared items are resolved before building, so the built archive contains resolved
            // content and not references.
            resolvedDoc = FlowDocument.ResolveSharedItems(resolvedDoc, new DocumentResolutionParameters());

            builder.Build(flowPath, false/*Verify Files*/, resolvedDoc);

            // The temporary archive is read into memory and then deleted; if the build throws, the
            // temp file is not removed.
            var archiveBytes = FilePath.ReadAllBytes(archiveInfo.ArchiveFile);
            FilePath.DeleteFile(archiveInfo.ArchiveFile);

            return archiveBytes;
        }

        private static ArchiveInfo GetTempCarArchiveInfo(FlowDocument resolvedDoc)
        {
            return new ArchiveInfo
            {
                ArchiveFile = TempFileManager.GetTempFileName(extension: ".TCar"),
                ProjectFile = JaldaLinContext.Client.ProjectController.CurrentProjectPath,
                DependedFiles = GetDependedFiles(resolvedDoc).ToList(),
            };
        }

        private static IEnumerable<string> GetDependedFiles(FlowDocument resolvedDoc)
        {
            // A null document yields no dependent files.
            return resolvedDoc is not null ?
            resolvedDoc.SharedResourcePaths.Select(static s => s.Path) :
            
            // This is necessary due to the nature of FlowBuilder object being created with a FlowDocument parameter,
            // for example - when previewing any MapService.
            Array.Empty<string>();
        }

        private static bool IsFlowPartOfProject(string flowPath)
            => flowPath is not null && !IsProjectClosed && JaldaLinContext.Client.ProjectController.FileExists(flowPath);

        public static bool DependentsAreAccessible(string flowPath)
        {
            // An in-process server shares the client's files, so nothing needs to be packaged.
            if (JaldaLinContext.Client.Servers.Current?.IsInprocServer ?? false)
            {
                return true;
            }

            // With no open project, no cluster settings, or a flow outside the project, no archive
            // is built and the dependents are reported as accessible.
            if (IsProjectClosed ||
                JaldaLinContext.Client.Servers.Current?.ClusterSettings is null ||
                !IsFlowPartOfProject(flowPath))
            {
                return true;
            }

            return JaldaLinContext.Client.Servers.Current.ClusterSettings.ClientAndServersShareTheSameFileSystem;
        }

        /// <summary>
        /// Creates a Cloud Enabled Archive
        /// </summary>
        /// <param name="projectFile">Project file to build archive with</param>
        /// <param name="archiveFile">Archive Name</param>
        /// <param name="selectedPaths">Selected file list</param>
        /// <param name="verifyFiles">True to include borken dependent items</param>
        /// <param name="progressDelegate">Progress delegate</param>
        public static ProjectErrorInfo BuildSelectedFiles(string projectFile, string archiveFile, string[] selectedPaths, bool verifyFiles = false, EventHandler<ProgressEventArgs> progressDelegate = null)
        {
            var builder = new LorlaviaArchiveBuilder(projectFile, archiveFile);
            if (progressDelegate != null)
            {
                builder.Progress += progressDelegate;
            }

            return builder.BuildSelectedFiles(selectedPaths, verifyFiles);
        }

        /// <summary>
        /// Factory method for a remote job based on settings
        /// </summary>
        public static Job CreateJob(JobSettings settings)
        {
            var flowDocument = settings.Document;
            var filePath = settings.FilePath;

            // Archive bytes are built only when the dependents are not accessible; the same flag
            // is passed to the Job.
            var dependentsAreAccessible = DependentsAreAccessible(filePath);

            var archiveBytes = !dependentsAreAccessible ? BuildArchiveForFlowAndDependencies(filePath, flowDocument) : null;

            return new Job(flowDocument, flowDocument.Name, null, dependentsAreAccessible)
            {
                ArchiveBytes = archiveBytes,
                IsPreview = settings.IsPreview,
                PreviewSettings = settings.PreviewSettings
            };
        }

        /// <summary>
        /// Sets the Absolute path for the given filePath based on the current archive path being the reference path
        /// </summary>
        public int SetAbsolutePath(FilePath filePath, string referencePath, string searchPathIfNotFound = null, IFileContext context = null)
        {
            filePath.Archive = this;
            // Returns 1 when the path could be resolved and 0 otherwise; the archive is attached
            // before resolving.
            return filePath.SetAbsolutePath(referencePath, Path, searchPathIfNotFound, context) ? 1 : 0;
        }

        /// <summary>
        /// Sets the Relative file path based on the current archive path being the reference path
        /// </summary>
        public void SetRelativePath(FilePath filePath, string referencePath)
        {
            filePath.SetRelativePath(referencePath);
            // The archive is attached after the relative path is set, the reverse of
            // SetAbsolutePath.
            filePath.Archive = this;
        }

        public virtual bool DoesFileExist(string filePath)
        {
            return File.Exists(filePath);
        }

        /// <summary>
        /// Gets the archive of the specified deployment on the server.
        /// </summary>
        /// <param name="deployment">The deployment whose archive is requested.</param>
        public static IArchive GetArchiveOnServer(Deployment deployment)
        {
            return GetArchiveOnServer(deployment.Id, deployment.ClusterArchiveFilePath);
        }

        public static IArchive GetArchiveOnServer(long id, string path)
        {
            try
            {
                // A CacheMissException falls back to a lookup by archive path; any other error is
                // raised as an event and null is returned.
                var ts = (TransferServer)JaldaLinContext.GetInstance(TenantContext.TenantName);
                var archive = ts?.GetArchive(id);
                return archive;
            }
            catch (CacheMissException)
            {
                var archive = JaldaLinContext.GetInstance(TenantContext.TenantName)?.GetArchiveFromCache(path);
                return archive;
            }
            catch (Exception ex)
            {
                JaldaLinContext.GetInstance(TenantContext.TenantName)?.RaiseErrorEvent(new ErrorInfo(ex));
                // otherwise something is very wrong, don't dispose the cached version. 
                return null;
            }
        }

        /// <summary>
        /// Loads the catalog document for the specified path.
        /// </summary>
        public object LoadCatalogDocument(string path)
        {
            return CatalogDocument.Load(path, this);
        }

        /// <summary>
        /// Loads the document observed in the specified path
        /// </summary>
        /// <param name="filePath">The file path of the document to load.</param>
        public object LoadObservedDocument(string filePath)
        {
            // Types not listed below, including Flow, are loaded through LoadFlowDocument.
            string relativePath = filePath;
            var fileType = relativePath.GetFileType();

            switch (fileType)
            {
                case FileType.SdrFormat:
                case FileType.TdrMapFormat:
                case FileType.TdrMapFormatCompatable:
                    return ObservedDocument.Load(filePath, this);
            }

            return LoadFlowDocument(filePath);
        }

        /// <summary>
        /// Loads the file for the specified path
        /// </summary>
        /// <param name="path">The file path of the flow document to load.</param>
        public object LoadFlowDocument(string path)
        {
            CloudResourceContext cloudContext = null;

            if (Host != null)
            {
                cloudContext = new CloudResourceContext(Host.Proxy);
            }

            var fileType = path.GetFileType();

            switch (fileType)
            {
                case FileType.Flow:
                    // Flow documents go through the shared cache, while other types are loaded
                    // again on every call.
                    return PersistableFileCache[path, this, cloudContext];
            }

            return FlowDocument.Load(path, this, cloudContext);
        }

        /// <summary>
        /// Loads the Ud document for the specified path
        /// </summary>
        /// <param name="path">The file path of the Ud document to load.</param>
        public object LoadUdDocument(string path)
        {
            return UdDocument.Load(path, this);
        }

        /// <summary>
        /// Creates a read stream for the archive item with the specified display path.
        /// Throws if the display path is not found in the archive.
        /// </summary>
        /// <param name="displayPath">Display name path</param>
        public Stream CreateReadStreamDisplayPath(string displayPath, IFileContext context = null)
        {
            if (!DisplayNameMap.TryGetValue(displayPath, out var archivePath))
            {
                throw new TransferException(string.Format(Messages.FilePathP0NotFoundInArchiveP1.Text, displayPath, Path));
            }

            return CreateArchiveItemReadStream(archivePath, context);
        }

        /// <summary>
        /// Loads and returns deployed REST API.
        /// </summary>
        /// <param name="relativePath">Relative path to deployed REST API.</param>
        public object LoadDeployedRestApi(string relativePath)
        {
            if (!DisplayNameMap.TryGetValue(relativePath, out var archivePath))
            {
                throw new TransferException(string.Format(Messages.FilePathP0NotFoundInArchiveP1.Text, relativePath, Path));
            }

            // Uses the same "::" stripping as PreProcessPath, but without the run-time client path
            // conversion.
            var nameIndex = archivePath.IndexOf(STR_ArchiveSeparator, JaldaLinContext.Comparers.CaseSensitiveStringComparison);
            var virtualPath = nameIndex > 0 && archivePath.Length > nameIndex + 2 ?
            archivePath.Substring(nameIndex + 2) :
            archivePath;

            return FlowDocument.Load(virtualPath, this);
        }

        /// <summary>
        /// Creates a read stream for the specified archive item.
        /// Throws if the item is not found in the archive.
        /// </summary>
        /// <exception cref="TransferException"></exception>
        public virtual Stream CreateArchiveItemReadStream(string archivePath, IFileContext context = null)
        {
            try
            {
                var processedArchivePath = PreProcessPath(archivePath);

                // The file map is filled lazily on first use; an archive whose map is empty is
                // read again on every call.
                if (FileMap.Count == 0)
                {
                    ReadMap(STR_MapFile, FileMap, context);
                }

                if (!FileMap.TryGetValue(processedArchivePath, out var fileName))
                {
                    throw new TransferException(string.Format(Messages.FilePathP0NotFoundInArchiveP1.Text, processedArchivePath, Path));
                }

                var stream = CreateReadStreamImp(fileName, context);

                return stream;
            }
            catch (ZipException ex)
            {
                throw new TransferException(ex);
            }
        }

        /// <summary>
        /// Removes any prefix up to and including the first "::", e.g. "proj::Flows/a.Flow" becomes
        /// "Flows/a.Flow"; a separator at index 0 or at the very end leaves the path unchanged.
        /// </summary>
        private string PreProcessPath(string archivePath)
        {
            var nameIndex = archivePath.IndexOf(STR_ArchiveSeparator, JaldaLinContext.Comparers.CaseSensitiveStringComparison);
            var processedArchivePath = nameIndex > 0 && archivePath.Length > nameIndex + 2 ?
                archivePath.Substring(nameIndex + 2) :
                archivePath;

            // if archive item path contains drive information, clean all that so that cross-platform scenarios work. 
            if (IsRunTime)
            {
                processedArchivePath = FilePath.ToClient(null, processedArchivePath);
            }

            return processedArchivePath;
        }

        /// <summary>
        /// Return a list of all LogicalFileName archived
        /// </summary>
        public virtual IEnumerable<string> GetFileList(params FileType[] fileTypes)
        {
            if (FileMap.Count == 0)
            {
                var fileContext = GetFileContext();
                ReadMap(STR_MapFile, FileMap, fileContext);
            }

            // With no file types every key is returned; keys of type NotSpecified never match a
            // filter.
            return fileTypes.Any()
                ? FileMap.Keys.Where(key => MatchesMultiple(fileTypes, key.GetFileType()))
                : FileMap.Keys;
        }

        /// <summary>
        /// The logical names of all archived files.
        /// </summary>
        public IEnumerable<string> GetPaths() => GetFileList();

        /// <summary>
        /// Return a list of all LogicalFileName archived
        /// </summary>
        public virtual IEnumerable<string> GetProjectFileList(params FileType[] fileTypes)
        {
            // Filters on display paths, not archive keys, and does not load the display map
            // itself.
            return fileTypes.Any()
                ? DisplayNameMap.Values.Where(key => MatchesMultiple(fileTypes, key.GetFileType()))
                : DisplayNameMap.Values;
        }

        /// <summary>
        /// Reads Config File
        /// </summary>
        public virtual ConfigFile ConfigFile
        {
            get
            {
                if (_configFile != null)
                {
                    return _configFile;
                }

                // GDPR-2750 : External Config File Support
                var configFilePath = GetExternalConfigFilePath();
                if (configFilePath == null)
                {
                    return null;
                }

                var configFileContext = GetFileContext();
                var configFile = GetConfigFileFromFilePath(configFilePath, configFileContext);

                // When the archive holds no Config entry, null is returned even if a config was
                // already read from the external .Cfg file, and nothing is cached.
                var fileArchiveKey = GetFileList(FileType.Cfg).FirstOrDefault();

                if (fileArchiveKey == null)
                {
                    return null;
                }

                // The external file or the explicit ConfigFilePath wins over the copy stored
                // inside the archive, so unsaved or locked edits on disk take precedence.
                if (configFile == null)
                {
                    configFile = GetConfigFileFromStream(fileArchiveKey, configFileContext);
                }

                // Keeps a value assigned through the setter while this getter was running; the
                // freshly loaded config is stored only when no cached one exists yet.
                return _configFile = _configFile ?? configFile;
            }
            set => _configFile = value;
        }

        public SynonymDictionary SynonymDictionary
        {
            get
            {
                var synonymDictionaryKey = GetFileList(FileType.SynonymDictionary).FirstOrDefault();

                if (synonymDictionaryKey != null)
                {
                    return new SynonymDictionary(synonymDictionaryKey);
                }

                return new SynonymDictionary();
            }
        }

        protected virtual void PostProcessConfigFile(string path, ConfigFile config)
        {
        }

        protected void ClearConfigFile()
        {
            _configFile = null;
        }

        private IFileContext GetFileContext()
        {
            IFileContext context = null;

            if (Host != null)
            {
                context = new CloudResourceContext(Host.Proxy);
            }

            // The null check is to ensure RuleSet works on client as well.
            if (context is null && !JaldaLinContext.IsServer)
            {
                context = new CloudResourceContext(JaldaLinContext.Client.Servers.Current);
            }

            return context;
        }

        public void InvalidateFileConnectionInfosCache()
        {
            _fileConnectionInfos = null;
        }

        public FileConnectionInfos FileConnectionInfos
        {
            get
            {
                // An empty collection is treated as not cached, so every read rebuilds it until at
                // least one connection has been found.
                if (_fileConnectionInfos is not null && _fileConnectionInfos.Count > 0)
                {
                    return _fileConnectionInfos;
                }

                var result = new FileConnectionInfos();

                try
                {
                    var serverProxy = JaldaLinContext.IsServer ?
                        Host?.Proxy :
                        JaldaLinContext.Client.Servers.Current;

                    // Shared file connections are read before the server proxy is checked, so with
                    // no proxy the result still holds the shared items without the cloud
                    // connections.
                    result = ((SharedItemsManager)SharedItemsProvider).GetFileConnections(UserInfo.CurrentUser);

                    if (serverProxy is null)
                    {
                        return result;
                    }

                    var cloudConnections = serverProxy.GetCloudConnections(UserInfo.CurrentUser.UserName);
                    foreach (var connection in cloudConnections)
                    {
                        // Cloud connections without a shared name are skipped; Add throws on a
                        // duplicate name, and that exception is handled by the catch below.
                        if (!string.IsNullOrWhiteSpace(connection.sharedConnectionName))
                            result.Add(connection.sharedConnectionName, connection);
                    }
                }
                catch (Exception ex)
                {
                    JaldaLinContext.EventManager.RaiseEvent(new HandledExceptionEvent(ex));

                    // On a client the error is rethrown after being raised as an event; on the
                    // server it is swallowed and the partial result is cached.
                    if (!JaldaLinContext.IsServer)
                    {
                        throw;
                    }
                }

                // A value cached by a concurrent read is kept in place of this result.
                return _fileConnectionInfos = _fileConnectionInfos ?? result;
            }
        }

        public IAtlSharedItemsProvider AtlSharedItemsProvider => (IAtlSharedItemsProvider)SharedItemsProvider;

        /// <summary>
        /// The manager is created lazily and takes the host current at that moment.
        /// </summary>
        public ISharedItemsProvider SharedItemsProvider => _sharedItemsManager ??= new SharedItemsManager(this)
        {
            Host = Host
        };

        /// <summary>
        /// Adds a web connection action file to the project.
        /// </summary>
        public void AddFileConnectionInfo(string key, FtpConnectInfo info)
        {
            var fileExtension = FileType.Flow.GetExtention();
            var parentFolder = JaldaLinContext.Client.ProjectController.AddSharedFolder("Shared Connections");

            // An empty folder result means the shared folder could not be created, so nothing is
            // added.
            if (parentFolder == string.Empty)
            {
                return;
            }

            // We should now evaluate the unique name in the currently opened project
            var fileName = JaldaLinContext.Client.ProjectController.GetUniqueFileName(parentFolder, Common.MakeValidName(key), fileExtension);

            var document = CreateSharedAction(info, key);
            AddToProject(parentFolder, fileName, document);
        }

        /// <summary>
        /// Creates a write stream for the archive item with the specified display path.
        /// Throws if the display path is not found in the archive.
        /// </summary>
        public Stream CreateWriteStreamDisplayPath(string displayPath, IFileContext context)
        {
            if (!DisplayNameMap.TryGetValue(displayPath, out var archivePath))
            {
                throw new TransferException(string.Format(Messages.FilePathP0NotFoundInArchiveP1.Text, displayPath, Path));
            }

            return CreateWriteStream(archivePath, context);
        }

        protected abstract Stream CreateWriteStream(string filePath, IFileContext context);

        public abstract void AddFile(string filePath, string key, MemoryStream stream);

        public abstract void AddFile(string filePath, string key);

        bool MatchesMultiple(FileType[] fileTypes, FileType keyFileType)
        {
            return keyFileType != FileType.NotSpecified && fileTypes.Contains(keyFileType);
        }

        private string GetExternalConfigFilePath()
        {
            return System.IO.Path.ChangeExtension(Path, ".Cfg");
        }

        protected abstract Stream CreateReadStreamImp(string filePath, IFileContext context = null);

        /// <summary>
        /// Gets the cfg path
        /// GDPR-1025: Get the Cfg either from the FileSystem or else from the archive
        /// The reason why we should first try from the file system is because if the Cfg is opened,other users won't be able to access it
        /// Also, if the user made changes which weren't saved this change won't be reflected in the archive version of the cfg
        /// </summary>
        protected virtual ConfigFile GetConfigFileFromFilePath(string configFilePath, IFileContext configFileContext)
        {
            if (FilePath.FileExists(configFilePath, configFileContext))
            {
                return ConfigFile.Load(FilePath.ToServer(null, configFilePath), fileContext: configFileContext);
            }

            if (!string.IsNullOrWhiteSpace(ConfigFilePath))
            {
                return ConfigFile.Load(ConfigFilePath);
            }

            return null;
        }

        /// <summary>
        /// Gets the config from an archive stream
        /// </summary>
        protected virtual ConfigFile GetConfigFileFromStream(string configFileArchiveKey, IFileContext configFileContext)
        {
            var streamContext = (IFileContext)this;
            if (CloudPath.IsCloudPath(configFileArchiveKey))
            {
                streamContext = configFileContext;
            }

            try
            {
                using (var configFileStream = CreateArchiveItemReadStream(configFileArchiveKey, streamContext))
                {
                    var config = ConfigFile.Load(configFileStream);
                    PostProcessConfigFile(configFileArchiveKey, config);
                    return config;
                }
            }
            catch (FSDataNotFoundException)
            {
                return null;
            }
        }

        public IEnumerable<IConfigFileParameter> GetConfigFileParameters()
        {
            var parameters = new List<IConfigFileParameter>();

            if (ConfigFile != null)
            {
                foreach (ConfigFileParameter parameter in ConfigFile.configuration.parameters)
                {
                    parameters.Add(new ConfigFileParameter
                    {
                        Name = parameter.Name,
                        Value = parameter.Value
                    });
                }
            }

            return parameters;
        }

        private SharedAction CreateSharedAction(FtpConnectInfo connection, string actionName)
        {
            var action = new FlowDocumentItemAction("SharedWebConnection", actionName);
            var itemData = (DataflowItemDataSharedWebConnection)action.ItemData;
            itemData.WebInfo = connection;
            action.NodeBounds = new NodeBoundsInfo(new NodeBounds(0, 10, 0, 0));

            var sharedDocument = new SharedAction();
            sharedDocument.AddAction(action);
            
            return sharedDocument;
        }

        private void AddToProject(string folder, string fileName, FlowDocument document)
        {
            // The document is saved to a temp file, copied into the project, and then the temp
            // file is deleted.
            var filePath = FilePath.Combine(TempFileManager.GetTempPath(), fileName);
            document.Save(filePath);
            JaldaLinContext.Client.ProjectController.AddFile(filePath, folder, true);
            FilePath.DeleteFile(filePath);
        }

        #region Archive Map Builder
        public Dictionary<string, string> GetDisplayItemList(params FileType[] fileTypes)
        {
            // Filters on the type of the archive path key; Distinct has no effect on dictionary
            // entries, which are already unique.
            return DisplayNameMap.Where(item => fileTypes.Contains(item.Key.GetFileType())).Distinct().ToDictionary(item => item.Key, item => item.Value);
        }

        public Dictionary<string, string> GetDisplayItemList()
        {
            return DisplayNameMap.Distinct().ToDictionary(item => item.Key, item => item.Value);
        }

        private void CheckCompatibility()
        {
            if (!ProjectInfo.ContainsKey(STR_FilePath))
            {
                throw new TransferException(Messages.TheArchiveIsNotCompatibleWithTheCurrentVersion_PleaseRegenerateTheArchive.Text);
            }
        }

        /// <summary>
        /// Used to init an archive in read only mode
        /// </summary>
        protected void Init()
        {
            // Writable archives start with empty maps; only read-only archives load their project
            // info, file map and display map here.
            if (IsReadOnly)
            {
                ReadMap(STR_ProjectInfoFile, ProjectInfo);
                ReadMap(STR_MapFile, FileMap);
                ReadMap(STR_DisplayNameMap, DisplayNameMap);
                // The check runs after all maps are loaded; an archive whose project info has no
                // FILEPATH entry is rejected as incompatible.
                CheckCompatibility();
            }
        }

        /// <summary>
        /// Reads mapfile from archive
        /// </summary>
        internal void ReadMap(string filePath, Dictionary<string, string> map, IFileContext context = null)
        {
            using (var stream = CreateReadStreamImp(filePath, context))
            {
                using (var reader = CPStreamReader.Create(stream))
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        var pair = line.Split('=');

                        if (pair.Length == 2)
                        {
                            map[pair[0]] = pair[1];
                        }
                    }

                    // Closing here is redundant with the using blocks.
                    stream.Close();
                    reader.Close();
                }
            }
        }
        #endregion
    }
}
