/*
 * Contract for the server host that components run inside, combining server identity, connection
 * creation, licensing and database providers with access to configuration, caches, archives, job
 * queueing and tracing, AI and MCP services, and download-path bookkeeping. Components register
 * with it, raise server, error, configuration and job events through its Raise methods, and hand
 * server requests and endpoint calls to it for processing. Pulse can be suspended and resumed, and
 * repository availability can be queried or waited for.
 */
using System;
using Selmerel.Core.AI.MCP;
using Selmerel.Core.AI.Tools;
using Selmerel.DataContracts;
using Selmerel.DataContracts.AI.MCP;
using Selmerel.DataContracts.Interfaces;
using Selmerel.DataContracts.Server;
using Selmerel.DataContracts.Server.Server_Interfaces;
using Selmerel.DataTransfer.MessageQueue;

namespace Selmerel.Core
{
    public interface IServerComponentHost : IServer, INamed, ICreatesConnection, IHasLicenseManager, IHasDbProviderManager, IDisposable
    {
        IJobInfoBulkWriter JobInfoBulkWriter { get; }
        /// <summary>
        /// Declared as a settable delegate property, so a plain assignment replaces any earlier
        /// handler rather than adding to it.
        /// </summary>
        PersistableItemChanged OnPersistableItemChanged { get; set; }
        void ItemChanged(PersistableItemChangeMessage message);
        Deployment GetDeployment(long deploymentId);
        IArchive GetArchive(long deploymentId);

        IServerComponentConfigUiSupport Admin { get; }
        ServerConnectProperties ConnectProperties { get; }
        ServerProfile ServerProfile { get; }
        ClusterSettings ClusterSettings { get; }
        GeneralConfigurations GeneralConfigurations { get; }
        string Version { get; }
        /// <summary>
        /// Process counters: the allowed maximum, those queued, those running, and running ones
        /// excluding AI work.
        /// </summary>
        int MaxRunningProcesses { get; }
        int QueuedProcesses { get; }
        int RunningProcesses { get; }
        int NonAiRunningProcesses { get; }
        DateTime StartTime { get; }
        TimeSpan UpTime { get; }
        ServerMonitoringStatus Status { get; }
        bool IsRepositoryWorking { get; }
        bool IsPulseSuspended { get; }
        LastUpdateDates LastUpdateDates { get; }
        IDataModelCache DataModelCache { get; }
        IArchiveCache ArchiveCache { get; }
        /// <summary>
        /// Optional flags default to a non-runtime, writable archive with no user.
        /// </summary>
        IArchive GetArchiveFromCache(string repositoryPath, bool isRunTime = false, bool isReadOnly = false, UserInfo userInfo = null);
        IJobTraceWriter JobTraceWriter { get; }
        long StartJobViaQueueMessage(IJob job);
        IEventLogWriter EventLogWriter { get; }

        IAdmDbServer AdmDbServer { get; set; }
        IDbAgentServer DbAgentServer { get; set; }

        event EventHandler<ServerEventArgs> ServerEvent;
        event EventHandler<JobManagementEventArgs> ManageJob;
        /// <summary>
        /// Async counterpart of ManageJob whose handlers return a Task.
        /// </summary>
        event Func<object, JobManagementEventArgs, System.Threading.Tasks.Task> ManageJobAsync;
        event EventHandler<ConfigInfoEventArgs> ConfigInfoModified;
        event EventHandler<JobStatusEventArgs> JobStatusChanged;
        void RaiseConfigInfoModified(ConfigInfoType infoType, ConfigInfoAction action);
        void RaiseServerEvent(ServerEvent serverEvent);
        void RaiseErrorEvent(ErrorInfo errorInfo, string componentName = null);
        void RaiseJobEvent(JobManagementEventArgs args);
        System.Threading.Tasks.Task RaiseJobEventAsync(JobManagementEventArgs args);
        void ProcessServerRequest(ServerRequest request);
        void AddServerRequest(ServerRequest request);
        IEnumerable<ServerComponentStatusInfo> GetComponentStatusInfos();
        void Register(IServerComponent component);
        ErrorInfo GetRepositoryConnectError();
        IVectorEmbeddingProviderBase DefaultEmbeddingProvider { get; }
        void ProcessEndpointRequest(IEndpointRequest context);
        void ProcessAS2EndpointRequest(IEndpointRequest context);
        void ProcessCapiEndpointRequest(IEndpointRequest context);
        /// <summary>
        /// Delegate type used by OnPersistableItemChanged; its signature matches ItemChanged.
        /// </summary>
        delegate void PersistableItemChanged(PersistableItemChangeMessage message);
        int WaitForRepository();
        void SuspendPulse();
        /// <summary>
        /// Default interface implementation that casts Proxy, so it throws InvalidCastException
        /// when the assigned proxy does not implement ITransferServerProxyAsync and returns null
        /// when Proxy is null.
        /// </summary>
        public ITransferServerProxyAsync ProxyAsync { get => (ITransferServerProxyAsync)Proxy; }
        ClientCertificateStore ClientCertificates { get; }
        void ResumePulse();
        (bool, ErrorInfo) IsRepositoryConfigured();
        void CheckLicensing(UserInfo info);
        string GetCompleteUrl();
        SecurableResourceList GetAgentAuth();
        void SaveDownloadInfo(DownloadPathInfo info);
        DownloadPathInfo GetDownloadInfo(string downloadPath, string user);
        string GetAbsoultePath(string downloadPath,IFileContext context);
        IEnumerable<DownloadPathInfo> GetDownloadPathInfos();
        void DeleteDownloadPathInfo(DownloadPathInfo info);
        PubFileActionPath PubFileActionPath { get;}
        IPersistableFileCache PersistableFileCache { get; }
        /// <summary>
        /// Settable proxy that ProxyAsync reads.
        /// </summary>
        ITransferServerProxy Proxy { get; set; }
        Task<FunctionDefinition[]> GetArtifactFunctionDefinitionsAsync();
        Task<FunctionDefinition[]> GetLlmMFunctionDefinitionsAsync();
        Task<object> GetDeployedAiTemplate(string catalogPath);
        IResourceCatalogAi ResourceCatalogAi { get; }
        IMcpServer McpServer { get; }
        bool IsDisposing { get; }
        IAiCommunicationManager AiCommunicationManager { get; }
        void ProcessAiToolFlowCall(IAiToolCallRequest request);
        TaskNotifier TaskNotifier { get; }
    }
}
