/*
 * Holds one unit of server work: a flow, transfer setting or batch, report export or REST test,
 * together with its source path, user, archive, tracing and run parameters. The constructors
 * record where the work comes from, such as a scheduled job, a file path or an in-memory object,
 * and SetObject stores the object either as persisted XML in TransferObjectXml or as the live
 * object in TransferObject, usually also setting TransferJobType. LoadDocument later rebuilds a
 * FlowDocument from the live object, then the XML, then the file at FilePathResolved, and attaches
 * archive, user and host to it. AssignParametersAndContext and ApplyJobParametersToDocument then
 * push scheduled-job XML, legacy, command-line and mapped parameters, and file-drop or email
 * values into that document. Archive, ConfigFile, TraceWriter, UserInfo, XferJobInfo and the
 * cancellation source are created on first read and cached in their backing fields.
 */
namespace Selmerel.Transfer.Server
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text.Json.Serialization;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Xml.Serialization;
    using Selmerel.Core;
    using Selmerel.DataTransfer;
    using Selmerel.Localization;
    using Selmerel.Persistence;
    using Selmerel.Scheduler;
    using Selmerel.Sdk;
    using Selmerel.Transfer.Dataflow;
    using Selmerel.Transfer.Workflow;
    using Selmerel.Transfer.AiAgent;
    using Selmerel.Versioning;
    using AiToolFlowDocument = Selmerel.DataTransfer.REST.AiToolFlowDocument;
    using Newtonsoft.Json;
    /// <summary>
    /// Fields marked NonSerialized are left out of binary serialization: the config file, the
    /// parameter cache, the trace writer, the live transfer object and the job group. After a round
    /// trip, the lazy getters rebuild them or the XML copies stand in for them.
    /// </summary>
    [Serializable]
    public class Job : IJob, IHasFileContextInfo
    {
        /// <summary>
        /// Cached project context; filled by the Archive getter from the host's cache using
        /// ArchivePath, or assigned directly through SetRepository or the Project setter.
        /// </summary>
        private IProjectContext _archive;

        [NonSerialized]
        private ConfigFile _ConfigFile;

        [NonSerialized]
        private FlowDocumentParameterInfo _DocumentParameters;

        private IServerComponentHost _host;

        /// <summary>
        /// The getter returns this stored value only for child jobs (ParentId not zero); for other
        /// jobs it is overwritten on every read.
        /// </summary>
        private string _traceFilePath;

        private FileTraceLevel _traceLevel;

        [NonSerialized]
        private TraceWriter _TraceWriter;

        private UserInfo _UserInfo;

        private XferJob _xferJobInfo;

        private CancellationTokenSource _cancellationTokenSource;

        public string Name;

        public JobStateBase PriorJobState;

        public DateTime QueuedTime;

        /// <summary>
        /// Live document or setting kept by some SetObject overloads; LoadDocument and
        /// LoadReportDocument cast it, so it must be a FlowDocument, or a UdDocument for report
        /// exports. Every serializer skips it, so a deserialized job relies on TransferObjectXml
        /// instead.
        /// </summary>
        [NonSerialized]
        [XmlIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        [Newtonsoft.Json.JsonIgnore]
        public object TransferObject;

        [NonSerialized]
        [XmlIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        [Newtonsoft.Json.JsonIgnore]
        public string JobGroup;

        [XmlIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        [Newtonsoft.Json.JsonIgnore]
        public TaskCompletionSource<bool> TaskCompletionSourceObject { get; set; }

        [XmlIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        [Newtonsoft.Json.JsonIgnore]
        public CancellationTokenSource CancellationTokenSource
        {
            // Created through JaldaLinContext on first read and kept, so all readers share one
            // source until the setter replaces it.
            get => _cancellationTokenSource ?? (_cancellationTokenSource = JaldaLinContext.CreateTaskTokenSource());
            set => _cancellationTokenSource = value;
        }

        public Guid ClientId { get; set; }

        public Guid JobId { get; set; }

        /// <summary>
        /// Each entry names an action and parameter; ApplyCommandLineParameters throws when the
        /// document rejects any of them.
        /// </summary>
        public readonly List<CommandLineJobParameter> CommandLineParameters = new List<CommandLineJobParameter>();

        /// <summary>
        /// Starts as an empty FilePath so constructors can call SetPath or assign Path without a
        /// null check.
        /// </summary>
        private FilePath _FilePathResolved = new FilePath();

        public JobOptions JobOptions = new JobOptions();

        public NotificationEmail NotificationEmail { get; set; } = new NotificationEmail();

        public ActionParameterList InitialInterpolatedValues { get; set; } = new ActionParameterList();

        public Job()
        {
        }

        /// <summary>
        /// Builds a job from a scheduled item. A non-zero DeploymentId takes the archive and config
        /// paths from the stored deployment record; a catalog or built-in API file uses that file
        /// itself as the archive. In both of these cases FilePathResolved points at the start item
        /// inside the archive, and otherwise the scheduled path is copied as is.
        /// </summary>
        public Job(IScheduledJob scheduledJob, IServerComponentHost host)
        {
            // Host must be set first because LoadDeployment opens its database connection through
            // Host.DbInfo.
            Host = host;

            // Null when the scheduled path or its UNC path is null; then neither catalog case
            // matches and the else branch copies the path.
            var provider = scheduledJob.FilePathResolved?.UncPath?.GetFileType();
            if (scheduledJob.DeploymentId != 0)
            {
                var deployment = LoadDeployment(scheduledJob.DeploymentId);
                // A missing deployment leaves both ArchivePath and ConfigFilePath null.
                ArchivePath = deployment?.ClusterArchiveFilePath;
                ConfigFilePath = deployment?.ClusterConfigFilePath;
                FilePathResolved.SetPath(scheduledJob.ArchiveStartItem);
            }
            // Catalog or API jobs
            else if (provider is FileType.Catalog or FileType.BuiltInAPI)
            {
                ArchivePath = scheduledJob.FilePathResolved.UncPath;
                FilePathResolved.SetPath(scheduledJob.ArchiveStartItem);
            }
            else
            {
                FilePathResolved = new FilePath(scheduledJob.FilePathResolved);
            }

            ScheduledJobId = scheduledJob.Id;
            // The ScheduleItem setter keeps only ScheduledJobTransfer or ScheduleItemFileDrop
            // values; any other IScheduledJob leaves ScheduleItem unset.
            ScheduleItem = scheduledJob;
            UserInfo = scheduledJob.UserInfo;
            NotificationEmail = scheduledJob.NotificationEmail;

            // Only a true flag is copied; a false flag leaves XferJobInfo as it is and does not
            // create it here.
            if (scheduledJob.RedirectLocalOutputFilesToStaging)
            {
                XferJobInfo.RedirectLocalOutputFilesToStaging = scheduledJob.RedirectLocalOutputFilesToStaging;
            }

            SkipIfRunning = scheduledJob.SkipIfRunning;

            // Derived from FilePathResolved after the branches above, so deployment and catalog
            // jobs take their type from the start item, not the scheduled file.
            TransferJobType = FilePathResolved.UncPath.GetServerJobTypeFromFilePath();
            Name = scheduledJob.Name;

            if (scheduledJob is ScheduledJobTransfer transfer)
            {
                // Kept as XML; GetParameters parses it on demand and AssignParametersAndContext
                // reads the scheduled item's own copy.
                FlowDocumentParametersXml = transfer.JobParametersXml;
                ScheduledJobId = transfer.Id;
            }

            ServerName = scheduledJob.ServerName;
            // The stored value is returned later only when ParentId is non-zero; otherwise
            // TraceFilePath rebuilds the path from the file name and Id.
            TraceFilePath = scheduledJob.TraceFilePath.UncPath;
            JobOptions = scheduledJob.JobOptions;
            ReportExportSettingName = scheduledJob.ReportModelExportName;
        }

        /// <summary>
        /// Builds a job for a direct run of a file; the profile and redirect flags go onto
        /// XferJobInfo, which this first access creates.
        /// </summary>
        public Job(FilePath filePath, UserInfo userInfo, bool isProfile, bool redirectLocalOutputFiles)
        {
            FilePathResolved.SetPath(filePath.UncPath);

            UserInfo = userInfo;
            XferJobInfo.ProfileOnly = isProfile;
            XferJobInfo.RedirectLocalOutputFilesToStaging = redirectLocalOutputFiles;

            TransferJobType = filePath.UncPath.GetServerJobTypeFromFilePath();
        }

        /// <summary>
        /// SetObject keeps both the XML and the live setting, so HasLocalSourceFiles can inspect
        /// it.
        /// </summary>
        public Job(TransferSetting setting, string filePath)
        {
            SetObject(setting);
            FilePathResolved.Path = filePath;
        }

        public Job(TransferBatch batch, string filePath)
        {
            SetObject(batch);
            FilePathResolved.Path = filePath;
        }

        /// <summary>
        /// SetObject for a REST test stores only XML and does not change TransferJobType, so it
        /// keeps its default value.
        /// </summary>
        public Job(TestCaseDocumentRestApi documentRestApi, string filePath, RegressionType regressionType)
        {
            RegressionType = regressionType;
            SetObject(documentRestApi);
            SetRepository(filePath);
        }

        /// <summary>
        /// A job that runs the flow document. When the flow's dependents are accessible to the server,
        /// the job refers to the open project; otherwise the caller supplies them in ArchiveBytes.
        /// </summary>
        public Job(FlowDocument document, string filePath, FlowDocumentParameterInfo parameters = null,
            bool dependentsAreAccessible = true)
        {
            // Dispatches on the runtime document type; see SetObject(FlowDocument) for which types
            // are kept as XML.
            SetObject(document);

            if (parameters != null)
            {
                FlowDocumentParametersXml = XmlConverter.ClassObjectToXml(parameters);
            }

            // Name has not been set earlier in this constructor, so it always takes the document's
            // name here.
            Name ??= document.Name;

            FilePathResolved.Path = filePath;

            // When false, ArchivePath stays null, so the Archive getter returns null unless a
            // project context is assigned later.
            if (dependentsAreAccessible)
            {
                SetRepository(filePath);
            }
        }

        public Job(UdDocument document, string filePath, FlowDocumentParameterInfo parameters = null)
        {
            SetObject(document);

            if (parameters != null)
            {
                FlowDocumentParametersXml = XmlConverter.ClassObjectToXml(parameters);
            }

            if (Name == null)
            {
                // The export setting name is preferred over the document name when the document
                // provides one.
                Name = document.ExportSettingNameForJob ?? document.Name;
            }

            FilePathResolved.Path = filePath;
            SetRepository(filePath);
        }

        [XmlIgnore][System.Text.Json.Serialization.JsonIgnore][Newtonsoft.Json.JsonIgnore]public bool IsApiRuntimeJob { get; set; }

        public bool ProcessLineage { get; set; }

        public string ReportExportSettingName { get; set; }

        [XmlIgnore]
        [Newtonsoft.Json.JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        public IProjectContext Project
        {
            get => Archive;
            set => Archive = value;
        }

        /// <summary>
        /// Returns the cached context, or null when ArchivePath is blank. Otherwise it asks the
        /// host cache once per instance while a result comes back; a null Host or a cache entry
        /// that is not an IProjectContext yields null, and the next read tries again.
        /// </summary>
        internal IProjectContext Archive
        {
            get
            {
                if (_archive != null)
                {
                    return _archive;
                }

                if (string.IsNullOrWhiteSpace(ArchivePath))
                {
                    return null;
                }

                return _archive = Host?.GetArchiveFromCache(ArchivePath, false, false, UserInfo) as IProjectContext;
            }
            set => _archive = value;
        }

        public bool IsSingleThreaded { get; set; }

        internal bool SkipIfRunning { get; set; }

        public ScheduleItemFileDrop FileDrop { get; set; }

        public byte[] ArchiveBytes { get; set; }

        public long SessionId { get; set; }

        /// <summary>
        /// Created on first read, so callers can set its flags without checking for null.
        /// </summary>
        public XferJob XferJobInfo
        {
            get => _xferJobInfo ?? (_xferJobInfo = new XferJob());
            set => _xferJobInfo = value;
        }

        [XmlIgnore]
        [Newtonsoft.Json.JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        internal ConfigFile ConfigFile
        {
            get
            {
                if (_ConfigFile != null)
                {
                    return _ConfigFile;
                }

                // Loading can also trigger the Archive lookup and the creation of the TraceWriter,
                // since both are passed in.
                _ConfigFile = ConfigFile.Load(ConfigFilePath, TraceWriter, Archive);
                return _ConfigFile;
            }
            set => _ConfigFile = value;
        }

        public string ConfigFilePath { get; set; }

        /// <summary>
        /// The TraceWriter getter never returns null because it creates a writer on demand, so
        /// setting the level also brings the writer into being and updates it.
        /// </summary>
        public FileTraceLevel TraceLevel
        {
            get => _traceLevel;
            set
            {
                _traceLevel = value;
                if (TraceWriter != null)
                {
                    TraceWriter.TraceLevel = value;
                }
            }
        }

        /// <summary>
        /// For a top-level job the path is rebuilt on each read from the current FilePathResolved
        /// and Id. For example, a file Orders.df with Id 42 gives Orders_42.trace in the log
        /// directory, so changing Id after the first read changes the path.
        /// </summary>
        public string TraceFilePath
        {
            get
            {
                if (ParentId != 0)
                {
                    return _traceFilePath;
                }

                _traceFilePath = BuildTraceFilePath();
                return _traceFilePath;
            }
            set => _traceFilePath = value;
        }

        /// <summary>
        /// As with TraceLevel, reading TraceWriter here creates the writer if needed, so it always
        /// receives the new host.
        /// </summary>
        [XmlIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        [Newtonsoft.Json.JsonIgnore]
        public IServerComponentHost Host
        {
            get => _host;
            set
            {
                _host = value;
                if (TraceWriter != null)
                {
                    TraceWriter.Host = value;
                }
            }
        }

        /// <summary>
        /// Forwards each trace item raised elsewhere to this job's writer.
        /// </summary>
        public void RaiseTraceItemEvent(object sender, TraceItemEventArgs args) => TraceWriter.Write(args.Item);

        /// <summary>
        /// Serialized to XML under the element name Repository.
        /// </summary>
        [XmlElement("Repository")]
        public string ArchivePath { get; set; }

        [XmlIgnore]
        [Newtonsoft.Json.JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        public TraceWriter TraceWriter
        {
            // The default writer is a repository writer built around this job.
            get => _TraceWriter ?? (_TraceWriter = new TraceWriterRepository(this));

            set => _TraceWriter = value;
        }

        public string ServerName { get; set; }

        public bool IsPreview { get; set; }

        /// <summary>
        /// Only transfer settings and batches can report local source files; flows, and a
        /// TransferObject that is null as it is after deserialization, give false.
        /// </summary>
        public bool HasLocalSourceFiles
        {
            get
            {
                return TransferObject switch
                {
                    TransferSetting setting => setting.HasLocalSourceFile,
                    TransferBatch batch => batch.HasLocalSourceFiles,
                    _ => false
                };
            }
        }

        public long ScheduledJobId { get; set; }

        public long Id { get; set; }

        public long ParentId { get; set; }

        public JobPriority JobPriority { get; set; }

        /// <summary>
        /// For example, Id 7 with a resolved path ending in Load.df gives "7 - Load.df".
        /// </summary>
        [XmlIgnore]
        [Newtonsoft.Json.JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        public string Title => string.Format("{0} - {1}", Id, FilePath.GetFileName(FilePathResolved.UncPath));

        public FilePath FilePathResolved
        {
            get => _FilePathResolved;
            set => _FilePathResolved = value;
        }

        public string FlowDocumentParametersXml { get; set; }

        public string MappedParametersXml { get; set; }

        public bool LegacyChildDataflowOnlyNewValues { get; set; }

        public RegressionProperties RegressionProperties { get; set; }

        public RegressionType RegressionType { get; set; }

        public UserInfo UserInfo
        {
            // A job with no user assigned gets a new UserInfo on first read, which is then kept.
            get => _UserInfo ?? (_UserInfo = new UserInfo(true));

            set => _UserInfo = value;
        }

        [XmlIgnore]
        [Newtonsoft.Json.JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        public IScheduledJob ScheduleItem
        {
            // Prefers the transfer item; the file-drop item is returned only when no transfer item
            // is set.
            get => TransferItem ?? (IScheduledJob)FileDrop;
            set
            {
                switch (value)
                {
                    case ScheduledJobTransfer transfer:
                        TransferItem = transfer;
                        break;

                    case ScheduleItemFileDrop fileDrop:
                        FileDrop = fileDrop;
                        break;
                }
            }
        }

        public EventSubscriber Subscriber { get; set; }

        public DateTime CreateDtTm { get; set; }

        public ScheduledJobTransfer TransferItem { get; set; }

        public DataPreviewSettings PreviewSettings { get; set; }

        public WorkflowRunOptions WorkflowStartOptions { get; set; }

        IFileDropScheduleItem IJob.FileDrop => FileDrop;

        public string TransferObjectXml { get; set; }

        public ServerJobType TransferJobType { get; set; }

        public void Verify(VerificationContext context)
        {
        }

        #region Job Setup

        /// <summary>
        /// Opens an interactive connection through Host, loads the deployment by id, and disposes
        /// the connection before returning.
        /// </summary>
        private Deployment LoadDeployment(long id)
        {
            var persister = new DeploymentPersister(Host);

            using (var connection = Host.DbInfo.CreateAndOpenConnection(HostConnectionUsage.Interactive))
            {
                return persister.Load(id, connection);
            }
        }

        #endregion

        #region TraceFile

        private string BuildTraceFilePath()
        {
            var traceFilePath = BuildFilePath("trace");
            return traceFilePath;
        }

        /// <summary>
        /// Combines the file name without its extension, an underscore, the job Id and the given
        /// extension inside the log directory for this user and host.
        /// </summary>
        private string BuildFilePath(string extension)
        {
            var traceFile = Path.GetFileNameWithoutExtension(FilePathResolved.UncPath);
            traceFile += $"_{Id}";

            traceFile += "." + extension;
            var tracePath = Path.Combine(JaldaLinContext.Paths.GetLogDirectory(UserInfo, Host), traceFile);

            return tracePath;
        }

        #endregion

        /// <summary>
        /// Acts only when the client has an open project that contains filePath; otherwise
        /// ArchivePath and Archive are left unchanged.
        /// </summary>
        private void SetRepository(string filePath)
        {
            if (JaldaLinContext.Client.ProjectController?.CurrentProjectPath == null ||
                !JaldaLinContext.Client.ProjectController.FileExists(filePath))
            {
                return;
            }

            // The archive path is the current project's path, not the path of the document.
            ArchivePath = new FilePath(JaldaLinContext.Client.ProjectController.CurrentProjectPath, true).UncPath;

            // Use Host's cache if available (server), otherwise JaldaLinContext's cache (Module/client)
            var archive = Host?.GetArchiveFromCache(ArchivePath);
            if (archive == null)
            {
                archive = JaldaLinContext.ArchiveCache?.Get(ArchivePath);
            }
            // A cached object that is not an IProjectContext leaves Archive null.
            Archive = archive as IProjectContext;
        }

        public void Dispose()
        {
            // Reading Archive here may first resolve it from the host cache through ArchivePath
            // before it is disposed.
            Archive?.Dispose();
        }

        /// <summary>
        /// Parses FlowDocumentParametersXml on the first call and caches the result; an empty XML
        /// string returns null and nothing is cached.
        /// </summary>
        public FlowDocumentParameterInfo GetParameters()
        {
            if (_DocumentParameters != null)
            {
                return _DocumentParameters;
            }

            if (!string.IsNullOrEmpty(FlowDocumentParametersXml))
            {
                return _DocumentParameters = (FlowDocumentParameterInfo) FlowDocumentParametersXml.XmlToClassObject(
                    typeof(FlowDocumentParameterInfo));
            }

            return null;
        }

        #region Job Prep & Load

        /// <summary>
        /// Table-copy batches run as DB batch jobs and are kept both as XML and as the live object.
        /// </summary>
        private void SetObject(TransferBatchTableCopy batch)
        {
            TransferJobType = ServerJobType.DbBatch;
            TransferObjectXml = new TransferDbBatchPersister().GetXmlData(batch);
            TransferObject = batch;
        }

        /// <summary>
        /// Keeps both the XML and the live batch; LoadDocument uses the live object first.
        /// </summary>
        public void SetObject(TransferBatch batch)
        {
            TransferJobType = ServerJobType.TransferBatch;
            TransferObjectXml = new TransferBatchPersister().GetXmlData(batch);
            TransferObject = batch;
        }

        public void SetObject(TransferSetting setting)
        {
            TransferObjectXml = new TransferPersister().GetXmlData(setting);
            TransferJobType = ServerJobType.Transfer;
            TransferObject = setting;
        }

        /// <summary>
        /// Stores only the XML; TransferObject is not set, so LoadDocument later deserializes the
        /// workflow.
        /// </summary>
        public void SetObject(WorkflowDocumentBase workflow)
        {
            var persister = GetWorkflowPersister(workflow);

            TransferObjectXml = persister.GetXmlData(workflow);
            TransferJobType = ServerJobType.Workflow;
        }

        private IObjectPersister GetWorkflowPersister(WorkflowDocumentBase workflow)
        {
            return new WorkflowPersister(workflow);
        }

        /// <summary>
        /// Stores only XML; the ReportMiningExport type makes LoadDocument hand off to
        /// LoadReportDocument.
        /// </summary>
        public void SetObject(UdDocument document)
        {
            TransferObjectXml = new UdDocumentPersister(repository: null).GetXmlData(document);
            TransferJobType = ServerJobType.ReportMiningExport;
        }

        /// <summary>
        /// Only the XML is stored; TransferJobType keeps whatever value it already had.
        /// </summary>
        public void SetObject(TestCaseDocumentRestApi document)
        {
            TransferObjectXml = new RestTestDocumentPersister(null).GetXmlData(document);
        }

        /// <summary>
        /// Chosen when the static type is RDataflowDocument; the DataflowDocument overload reaches
        /// the same result through its switch.
        /// </summary>
        public void SetObject(RDataflowDocument dataflow)
        {
            TransferObjectXml = new RDataflowPersister(null).GetXmlData(dataflow);
            TransferJobType = ServerJobType.RDataflow;
        }

        /// <summary>
        /// Cases are checked from the most specific type down, so AI tool flows, R flows and
        /// data-prep flows get their own persisters and job types before the plain dataflow
        /// default. Only CPException is wrapped into a TransferException with a localized message;
        /// other exceptions pass through unchanged.
        /// </summary>
        public void SetObject(DataflowDocument dataflow)
        {
            try
            {
                switch (dataflow)
                {
                  case AiToolFlowDocument document:
                    TransferObjectXml = new AiToolFlowPersister(null).GetXmlData(document);
                    TransferJobType = ServerJobType.AiToolFlow;
                    break;
                  case RDataflowDocument document:
                    TransferObjectXml = new RDataflowPersister(null).GetXmlData(document);
                    TransferJobType = ServerJobType.RDataflow;
                    break;
                  case DataprepFlowDocument document:
                    TransferObjectXml = new DataprepflowPersister(null).GetXmlData(document);
                    TransferJobType = ServerJobType.DataPrep;
                    break;
                  default:
                    TransferObjectXml = new DataflowPersister(null).GetXmlData(dataflow);
                    TransferJobType = ServerJobType.Dataflow;
                    break;
                }
            }
            catch (CPException exception)
            {
                throw new TransferException(string.Format(Localizable.Messages.ErrorSettingDocumentP0.Text, exception.Message), exception);
            }
        }

        /// <summary>
        /// Stored through the generic XML converter; no job type is set.
        /// </summary>
        public void SetObject(EndpointRequestBase epRequest)
        {
            TransferObjectXml = XmlConverter.ClassObjectToXml(epRequest);
        }

        /// <summary>
        /// Dataflows and workflows are stored as their XML; an AI flow as its XML under the AI job
        /// type; any other flow is kept as the object itself.
        /// </summary>
        public void SetObject(FlowDocument document)
        {
            // Dispatches on the runtime type. Any flow type not matched below is kept only as the
            // live object, and its TransferJobType is left unchanged.
            switch (document)
            {
                case DataflowDocument dataflow:
                    SetObject(dataflow);
                    break;
                case WorkflowDocumentBase workflow:
                    SetObject(workflow);
                    break;
                case AiFlowDocument aiFlow:
                    TransferObjectXml = new AiFlowPersister(null).GetXmlData(aiFlow);
                    TransferJobType = ServerJobType.AiFlow;
                    break;
                default:
                    TransferObject = document;
                    break;
            }
        }

        /// <summary>
        /// Checks catalog access first, then routes report exports to LoadReportDocument. Otherwise
        /// it uses the live object, then the XML, then the file at FilePathResolved. Only the file
        /// branch captures InitialInterpolatedValues.
        /// </summary>
        public FlowDocument LoadDocument()
        {
            ThrowIfArtifactIsInaccessible(FilePathResolved.UncPath);

            if (TransferJobType == ServerJobType.ReportMiningExport)
            {
                return LoadReportDocument();
            }

            FlowDocument document;

            if (TransferObject != null)
            {
                // Throws InvalidCastException if the live object is not a FlowDocument.
                document = (FlowDocument) TransferObject;
            }
            else if (!string.IsNullOrEmpty(TransferObjectXml))
            {
                document = (FlowDocument) Deserialize(new StringReader(TransferObjectXml));

                // Archive, user and host are attached only when ArchivePath is known.
                // SetArchiveForCatalogDocument assigns an archive only when ArchivePath is null,
                // so at most one of the two sets the document's archive.
                if (ArchivePath != null)
                {
                    document.ArchivePath = ArchivePath;
                    document.Archive = Archive;
                    document.UserInfo = UserInfo;
                    document.Host = Host;
                }

                SetArchiveForCatalogDocument(document);
            }
            else
            {
                try
                {
                    // Any failure while loading or reading interpolated values is wrapped into a
                    // TransferException carrying the same message.
                    document = FlowDocument.Load(FilePathResolved.UncPath, Archive, true, null, Host);

                    // Keeps an archive path the loaded document already has and falls back to the
                    // job's path.
                    document.ArchivePath ??= ArchivePath;
                    document.Archive = Archive;
                    document.UserInfo = UserInfo;
                    document.Host = Host;
                    InitialInterpolatedValues = document.GetInterpolatedPropertyValues();
                }
                catch (Exception exception)
                {
                    throw new TransferException(exception.Message, exception);
                }
            }

            return document;
        }

        /// <summary>
        /// Sets the archive as resource catalog of its own if the job document
        /// is a catalog path i.e., written in async data flow or as part of other tasks
        /// </summary>
        /// <param name="document">Document for which the import/export path will be checked.</param>
        private void SetArchiveForCatalogDocument(FlowDocument document)
        {
            // Only catalog paths are handled; a blank or non-catalog path leaves the document as
            // it is.
            if (string.IsNullOrWhiteSpace(FilePathResolved.UncPath))
            {
                return;
            }

            // if this is a catalog path, we need to find the deployment archive
            if (CloudPath.IsCatalogPath(FilePathResolved.UncPath))
            {
                var artifactArchive = GetArchiveForCatalog(FilePathResolved);

                // setting only if it's not already set
                if (ArchivePath == null)
                {
                    document.ArchivePath = artifactArchive.Key;
                    document.Archive = artifactArchive.Value;
                }
            }
        }

        /// <summary>
        /// Gets archive associated with the catalog artifact deployment
        /// </summary>
        private KeyValuePair<string, LorlaviaArchiveSqlite> GetArchiveForCatalog(FilePath filePathResolved)
        {
            // Finds the artifact by file name for the current user, then its deployment among all
            // deployments, and opens a new SQLite archive on that deployment's cluster archive and
            // config paths. The pair returned is keyed by the archive path.
            var tdsProxy = Host.Proxy;

            var catalogItemName = FilePath.GetFileName(filePathResolved.UncPath);

            var artifact = tdsProxy.GetArtifactByPath(catalogItemName, UserInfo.UserName);

            var deploymentId = artifact.DeploymentId;

            var deployment = getDeployment(deploymentId, tdsProxy);

            var archive = new KeyValuePair<string, LorlaviaArchiveSqlite>(deployment.ClusterArchiveFilePath,
                new LorlaviaArchiveSqlite(deployment.ClusterArchiveFilePath, deployment.ClusterConfigFilePath));

            return archive;
        }

        /// <summary>
        /// Loads the full deployment list from the proxy and returns the first one with a matching
        /// id, or null.
        /// </summary>
        private Deployment getDeployment(long deploymentId, ITransferServerProxy proxy)
        {
            var deployments = proxy.LoadDeployments();

            return deployments.FirstOrDefault(item => item.Id == deploymentId);
        }

        public FlowDocument LoadReportDocument()
        {
            try
            {
                FilePathResolved.SetPath(FilePathResolved.UncPath); // server handles UNC to local path, not vice versa

                UdDocument doc;

                if (TransferObject != null)
                {
                    doc = (UdDocument)TransferObject;
                }
                else if (!string.IsNullOrWhiteSpace(TransferObjectXml))
                {
                    doc = (UdDocument) TransferObjectXml.GetObjectFromXml(typeof(UdDocument));
                    // Only XML-loaded documents have their paths converted for the server; live
                    // objects and file loads skip this step.
                    doc.PathsToServer(Host);
                }
                else
                {
                    doc = UdDocument.Load(FilePathResolved.UncPath, Archive);
                }

                // An empty name falls back to the resolved path. The export setting name is then
                // appended, so a document named Sales with export setting Monthly becomes "Sales :
                // Monthly".
                doc.Name = (string.IsNullOrEmpty(doc.Name) ? FilePathResolved?.UncPath : doc.Name);
                doc.Name = doc.Name + " : " + doc.ExportSettingNameForJob;

                // ReportExportSettingName, taken from the scheduled job, overrides the document's
                // own export setting name.
                var document = doc.BuildExportDocument(new ExportConfiguration()
                {
                    Action = null, // to skip reporting on models
                    ExportName = ReportExportSettingName ?? doc.ExportSettingNameForJob,
                    FilePath = FilePathResolved?.UncPath,
                    ExportMode = true
                });

                if (ArchivePath != null)
                {
                    document.ArchivePath = ArchivePath;
                    document.Archive = Archive;
                }

                return document;
            }
            catch (Exception exception)
            {
                // Every failure during report loading, including the casts above, is wrapped into
                // a TransferException.
                throw new TransferException(exception.Message, exception);
            }
        }

        /// <summary>
        /// FlowPersisterFactory picks the persister from this job and Host; only persistence
        /// exceptions are wrapped, and others propagate.
        /// </summary>
        private object Deserialize(TextReader reader)
        {
            try
            {
                var persisterF = new FlowPersisterFactory(this);
                var persister = persisterF.GetPersister(Host);

                return persister.LoadXml(reader, FilePathResolved.UncPath);
            }
            catch (CPObjectPersistenceException exception)
            {
                throw new TransferException(exception.Message, exception);
            }
        }

        /// <summary>
        /// Strips the catalog prefix; when nothing remains, no check is made. Otherwise the proxy
        /// lookup is made only for its effect: the result is discarded, and any exception it throws
        /// stops the load.
        /// </summary>
        private void ThrowIfArtifactIsInaccessible(string path)
        {
            var artifactPath = CloudPath.RemoveCatalogPathPrefix(path);
            if (string.IsNullOrEmpty(artifactPath))
            {
                return;
            }

            Host.Proxy.GetArtifactByPath(artifactPath, UserInfo.UserName);
        }

        #endregion Job Prep & Load

        #region Execution

        /// <summary>
        /// Does nothing when there is no parameter info or no $Session action among its action
        /// parameters.
        /// </summary>
        public void SetSessionParameters(FlowDocumentParameterInfo paramInfo)
        {
            if (paramInfo == null)
            {
                return;
            }

            if (!paramInfo.ActionParameters.Contains("$Session"))
            {
                return;
            }

            var api = paramInfo.ActionParameters["$Session"];
            SetSessionParameters(api);
        }

        /// <summary>
        /// Reads only modified session parameters. RunPushdown forces source pushdown, PushdownType
        /// and TraceLevel are parsed from their text values, and parameters with other names are
        /// ignored.
        /// </summary>
        public void SetSessionParameters(ActionParameterInfo api)
        {
            foreach (var param in api.ModifiedParameters)
            {
                switch (param.Name)
                {
                    case ParameterConstants.RunPushdown:
                        JobOptions.PushdownOption = PushdownOption.Source;
                        continue;

                    case ParameterConstants.PushdownType:
                    {
                        var pushdown = PushdownOption.Source;
                        // A blank value keeps Source and logs a warning.
                        if (string.IsNullOrWhiteSpace(param.NewValueStr)
                            || !Enum.TryParse(param.NewValueStr, out pushdown))
                        {
                            TraceWriter.WriteJobTrace(string.Format(Localizable.Messages.InvalidPushdownOptionP0FoundInParameter_AssumedSourceAndTarget.Text, param.NewValueStr), TraceSeverity.Warning);
                        }

                        JobOptions.PushdownOption = pushdown;
                        continue;
                    }

                    case ParameterConstants.TraceLevel:
                        var traceLevel = FileTraceLevel.Job;
                        // Enum.TryParse overwrites traceLevel when it fails, so the fallback to
                        // Job is set again explicitly after the warning.
                        if (string.IsNullOrWhiteSpace(param.NewValueStr)
                            || !Enum.TryParse(param.NewValueStr, out traceLevel))
                        {
                            TraceWriter.WriteJobTrace(string.Format(Localizable.Messages.InvalidTraceLevelP0FoundInParameter_AssumedTraceLevelJob.Text, param.NewValueStr), TraceSeverity.Warning);
                            traceLevel = FileTraceLevel.Job;
                        }

                        TraceLevel = traceLevel;
                        continue;
                }
            }
        }

        public void AssignParametersAndContext(FlowDocument document, IProcessor processor)
        {
            // Runs only for file-drop jobs. Each context action's ItemData is cast to
            // DataflowItemDataContext, so other item data would throw. Only non-empty drop values
            // are written, leaving the context's defaults otherwise.
            void SetDroppedFilePath()
            {
                if (FileDrop == null)
                {
                    return;
                }

                foreach (var action in document.Actions.GetContextActions)
                {
                    var context = (DataflowItemDataContext)action.ItemData;

                    if (!string.IsNullOrWhiteSpace(FileDrop.DroppedFilePath))
                    {
                        context.Parameters["DroppedFilePath"].SetCurrentValue(FileDrop.DroppedFilePath);
                    }

                    if (FileDrop.SubmissionId > 0)
                    {
                        context.Parameters["SubmissionId"].SetCurrentValue(FileDrop.SubmissionId);
                    }

                    SetEmailContextFields(context);
                }
            }

            // Empty strings, a SentOn of DateTime.MinValue and a sequence number of zero or below
            // are skipped, so only the email fields actually present overwrite the context
            // parameters.
            void SetEmailContextFields(DataflowItemDataContext contextData)
            {
                if (!string.IsNullOrWhiteSpace(FileDrop.EmailUniqueId))
                {
                    contextData.Parameters["UniqueId"].SetCurrentValue(FileDrop.EmailUniqueId);
                }

                if (!string.IsNullOrWhiteSpace(FileDrop.EmailFrom))
                {
                    contextData.Parameters["From"].SetCurrentValue(FileDrop.EmailFrom);
                }

                if (!string.IsNullOrWhiteSpace(FileDrop.EmailTo))
                {
                    contextData.Parameters["To"].SetCurrentValue(FileDrop.EmailTo);
                }

                if (!string.IsNullOrWhiteSpace(FileDrop.EmailCc))
                {
                    contextData.Parameters["Cc"].SetCurrentValue(FileDrop.EmailCc);
                }

                if (!string.IsNullOrWhiteSpace(FileDrop.EmailSubject))
                {
                    contextData.Parameters["Subject"].SetCurrentValue(FileDrop.EmailSubject);
                }

                if (!string.IsNullOrWhiteSpace(FileDrop.EmailBody))
                {
                    contextData.Parameters["Body"].SetCurrentValue(FileDrop.EmailBody);
                }

                if (!string.IsNullOrWhiteSpace(FileDrop.EmailBodyType))
                {
                    contextData.Parameters["BodyType"].SetCurrentValue(FileDrop.EmailBodyType);
                }

                if (FileDrop.EmailSentOn != DateTime.MinValue)
                {
                    contextData.Parameters["SentOn"].SetCurrentValue(FileDrop.EmailSentOn);
                }

                if (!string.IsNullOrWhiteSpace(FileDrop.EmailMessageId))
                {
                    contextData.Parameters["MessageId"].SetCurrentValue(FileDrop.EmailMessageId);
                }

                if (FileDrop.EmailSequenceNum > 0)
                {
                    contextData.Parameters["SequenceNum"].SetCurrentValue(FileDrop.EmailSequenceNum);
                }

                if (!string.IsNullOrWhiteSpace(FileDrop.EmailHeaders))
                {
                    contextData.Parameters["Headers"].SetCurrentValue(FileDrop.EmailHeaders);
                }
            }

            // Parses the XML. When that yields parameters, it refreshes them against the document
            // and updates them, tracing to the processor's writer or to TraceWriter.Null.
            void ReplaceDocumentParameters(string paramXml)
            {
                var parameters = FlowDocumentParameterInfo.GetDocumentParametersFromXml(paramXml);

                if (parameters != null)
                {
                    parameters.RefreshFlowDocument(document);
                    parameters.Update(processor.TraceWriter ?? TraceWriter.Null);
                }
            }

            try
            {
                // Whenever a schedule item exists, its parameter XML is used instead of
                // FlowDocumentParametersXml.
                var jobParamXml = ScheduleItem != null
                    ? ((ScheduledJob) ScheduleItem).JobParametersXml
                    : FlowDocumentParametersXml;

                if (!string.IsNullOrWhiteSpace(jobParamXml))
                {
                    ReplaceDocumentParameters(jobParamXml);
                }

                // Drop and email values apply only to file-drop and AS2 listener schedules.
                if (ScheduleItem?.Schedule is RunOnFileDropSchedule or AS2ListenerSchedule)
                {
                    SetDroppedFilePath();
                }
            }
            catch (TransferException exception)
            {
                // Transfer errors are handed to the processor instead of being thrown; any other
                // exception type propagates to the caller.
                processor.RaiseUnhandledException(exception);
            }
        }

        /// <summary>
        /// Applies the custom parameters set in a job (scheduled job/command line params) to the document.
        /// </summary>
        public void ApplyJobParametersToDocument(FlowDocument document)
        {
            void ApplyMappedParameters()
            {
                if (string.IsNullOrWhiteSpace(MappedParametersXml))
                {
                    return;
                }

                // Unlike command-line parameters, the result of each SetParameterValue call here
                // is not checked, so an unmatched mapping raises no error at this point.
                var mappedParams = XmlConverter.XmlToClassObject<List<MappedParameterInfo>>(MappedParametersXml);
                foreach (var mappedParam in mappedParams)
                {
                    document.SetParameterValue(mappedParam.ObjectName, mappedParam.ParameterName, mappedParam.Value, TraceWriter);
                }
            }

            // set flow document parameters from scheduled job
            ApplyLegacyParameters(document);
            ApplyCommandLineParameters(document);
            ApplyMappedParameters();
        }

        /// <summary>
        /// Applies commandline parameters to the flow document parameters.
        /// </summary>
        private void ApplyCommandLineParameters(FlowDocument document)
        {
            foreach (var param in CommandLineParameters)
            {
                // A false result means the action or parameter was not found or the value was not
                // accepted; the first such entry aborts with a TransferException.
                var set = document.SetParameterValue(param.ActionName, param.ParameterName, param.Value);
                if (!set)
                {
                    throw new TransferException(string.Format(Localizable.Messages.InvalidCommandLineParameterOrValueForParameterP0_P1.Text, param.ActionName, param.ParameterName));
                }
            }
        }

        /// <summary>
        /// Applies parameters to the flow document from the legacy job params xml.
        /// </summary>
        private void ApplyLegacyParameters(FlowDocument document)
        {
            // GetParameters returns null when there is no parameter XML, and then nothing is
            // applied; LegacyChildDataflowOnlyNewValues is passed through to the update.
            var jobParams = GetParameters();
            jobParams?.Update(document, LegacyChildDataflowOnlyNewValues);
        }
        #endregion
    }
}
