/*
 * Lets callers drive a server running in the same process through the server proxy interfaces.
 * Most calls go to the wrapped TransferServer or one of its parts (Admin, JobManager,
 * HealthMonitor, ScheduledJobManager, Auth), often through ServerResponseHandlers. Most Async
 * members hand the matching synchronous member to AsyncHelpers.Start. Account, tenant,
 * organization and catalog calls skip the local server and go over REST to the landlord service,
 * through helpers that share one HttpClient from CreateClient. AI features are split across
 * AiCommands, the chat manager, the helper agent service, Python and features API services, and a
 * GitBookProvider built on first use. Cluster settings and general configurations are cached in
 * fields, and the save and refresh methods reload those fields.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Authentication;
using System.Threading;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Core.AI.Tools;
using Selmerel.Core.CommonAIModels;
using Selmerel.Core.Files;
using Selmerel.Core.Multitenancy;
using Selmerel.DataContracts;
using Selmerel.DataContracts.Base;
using Selmerel.DataContracts.Chat;
using Selmerel.DataContracts.CommonAIModels;
using Selmerel.DataContracts.Python.LLM;
using Selmerel.DataContracts.PythonServer;
using Selmerel.DataContracts.Server;
using Selmerel.DataTransfer;
using Selmerel.DataTransfer.AIFeatures;
using Selmerel.DataTransfer.GitBookChatBotService;
using Selmerel.Events;
using Selmerel.Events.ErrorEvents;
using Selmerel.Oql;
using Selmerel.Sdk;
using Selmerel.Services;
using Selmerel.Transfer.AiAgent;
using Selmerel.Transfer.Server.Chat;
using Selmerel.Transfer.Server.Interaction;
using Selmerel.TransferServiceSkeleton;
using Selmerel.TransferServiceSkeleton.Services;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Selmerel.Transfer.Server
{
    public partial class TransferLocalServerClient : TransferServerClientBase<TransferServer>, 
	    ITransferServerProxy, 
	    ITransferServerMultitenantProxy
    {
        /// <summary>
        /// Cached cluster settings. The ClusterSettings property fills this on first read.
        /// SaveClusterSettings and RefreshClusterSettings replace it with a fresh load, so the
        /// property does not keep returning a copy from before a save.
        /// </summary>
        private ClusterSettings _clusterSettings;
        /// <summary>
        /// Cached general configurations. The GeneralConfigurations property fills this lazily, and
        /// SaveGeneralConfigurations reloads it after each write.
        /// </summary>
        private GeneralConfigurations _generalConfigurations;
        /// <summary>
        /// Every artifact read, update, delete and deploy call goes through this provider. Both
        /// constructors set it to NullResourceCatalogArtifactProvider.
        /// </summary>
        private readonly IResourceCatalogArtifactProvider _resourceCatalogArtifactProvider;
        /// <summary>
        /// Only the constructor that takes a TransferServer sets this, and only when that server
        /// returns server info. The URI constructor leaves it null, so the prompt members need the
        /// other constructor.
        /// </summary>
        private readonly AiPromptsInfoManager aiPromptInfoManager;
        /// <summary>
        /// Set under the same condition as the prompt info manager. GetCacheResult and
        /// SetCacheResult use it. AiPromptManager.Build is given Server.AiCacheManager instead of
        /// this field.
        /// </summary>
        private readonly AiCacheManager _aiCacheManager;
        /// <summary>
        /// Resolves the "PythonServer" and "FeaturesApi" services by name for the document and OCR
        /// calls. Only the server-instance constructor creates it.
        /// </summary>
        private AIEndpointServiceFactory _aiEndpointService;
        /// <summary>
        /// Backs the chat and default agent members. Only the server-instance constructor builds
        /// it, around that server.
        /// </summary>
        private readonly ChatManager _chatManager;
        /// <summary>
        /// Keeps helper agents under the directory that holds this assembly. Only the
        /// server-instance constructor creates it.
        /// </summary>
        private readonly HelperAgentService _helperAgentService;

        /// <summary>
        /// Guards the one-time creation of _gitBookProvider in GetGitBookProvider, so concurrent
        /// first callers share a single provider.
        /// </summary>
        private readonly object _gitBookProviderLock = new object();
        /// <summary>
        /// Posts and gets against the landlord service under "api/MultiTenant". Login,
        /// registration, token, tenant and organization calls use it.
        /// </summary>
        private readonly RestClientHelpersWithTenant MultitenancyHelper;
        /// <summary>
        /// Targets the "api/ProjectCatalog" path. Only the server-instance constructor assigns it,
        /// so the catalog template and tool lookups need that constructor.
        /// </summary>
        private readonly RestClientHelpersWithTenant ProjectCatalogHelper;
        /// <summary>
        /// Targets the tenant user management base path. The on-prem user, password and email
        /// change calls go through it.
        /// </summary>
        private readonly RestClientHelpersWithTenant CloudUserHelpers;
        /// <summary>
        /// Built on first use by GetGitBookProvider and reused afterwards.
        /// </summary>
        private GitBookProvider _gitBookProvider;
        /// <summary>
        /// Wraps an AiPromptManager built from Server. All the AI build, detect and generate
        /// members delegate to it.
        /// </summary>
        private readonly AiCommands _aiCommands;
        private readonly LLMClientService _llmClientServiceHelper;
        /// <summary>
        /// A single HttpClient per client instance, shared by all the REST helpers, so they reuse
        /// its handler and settings.
        /// </summary>
        private HttpClient _client;

        /// <summary>
        /// Connects by URI through the base class. Only the base fields, the REST helpers,
        /// _aiCommands and the LLM client service are set here. The AI managers, chat manager,
        /// endpoint factory, helper agent service and ProjectCatalogHelper stay null.
        /// </summary>
        public TransferLocalServerClient(string serverUri, bool forceConnect = false, int timeout = 100)
            : base(serverUri, forceConnect, timeout)
        {
	        // ClusterInfo is filled only when the base class produced a server object. Its names
	        // come from the ServerInfo that the base class loaded.
	        if(_server != null)
	        {
		        ClusterInfo = new Core.ClusterInfo
		        {
			        DisplayName = ServerInfo.ClusterDisplayName, FullName = ServerInfo.ClusterName
		        };
	        }
	        _resourceCatalogArtifactProvider = new NullResourceCatalogArtifactProvider();
            _client = CreateClient();
			MultitenancyHelper = new RestClientHelpersWithTenant(MultiTenancyConstants.ServerUri, "api/MultiTenant", httpClient: _client);
			CloudUserHelpers = new RestClientHelpersWithTenant(MultiTenancyConstants.ServerUri, TUriTemplateMultiTenancyUserManagement.TMultiTenantBaseUri, httpClient: _client);
			// The prompt manager is built from Server and that server's own AiCacheManager, so
			// this constructor needs Server to be available by this point.
			AiPromptManager aiPromptManager = AiPromptManager.Build(Server, Server.AiCacheManager);
			_aiCommands = new AiCommands(aiPromptManager);
			_llmClientServiceHelper = new LLMClientService();
        }

        /// <summary>
        /// Wraps a TransferServer that is already running in this process. The optional preview
        /// server handles every preview job call.
        /// </summary>
        public TransferLocalServerClient(TransferServer server, TransferServer previewServer = null) : base(server)
        {
            // The HttpClient is created before the early return below, so it exists even when the
            // rest of the setup is skipped.
            _client = CreateClient();
            Server = server;
            var serverInfo = Server.GetServerInfo();

            // With no server info the constructor stops here. ClusterInfo, PreviewServer, the AI
            // managers, the REST helpers and _aiCommands then remain unset, and members that use
            // them will fail.
            if (serverInfo?.Result == null)
            {
                return;
            }

            ServerInfo = serverInfo.Result;

			ClusterInfo = new Core.ClusterInfo
			{
				DisplayName = ServerInfo.ClusterDisplayName, FullName = ServerInfo.ClusterName
			};

			// Can be null, because the parameter is optional. The preview job, preview data and
			// preview monitoring members call it directly.
			PreviewServer = previewServer;
            aiPromptInfoManager = new AiPromptsInfoManager(Server);
            _aiCacheManager = new AiCacheManager(Server);
			_resourceCatalogArtifactProvider = new NullResourceCatalogArtifactProvider();
            _aiEndpointService = new AIEndpointServiceFactory();
            _chatManager = new ChatManager(server);
            // The helper agent service is rooted at the directory of the assembly that defines
            // this client type.
            _helperAgentService = new HelperAgentService(FilePath.GetDirectoryName(GetType().Assembly.Location)!);
			MultitenancyHelper = new RestClientHelpersWithTenant(MultiTenancyConstants.ServerUri, "api/MultiTenant", httpClient: _client);
			CloudUserHelpers = new RestClientHelpersWithTenant(MultiTenancyConstants.ServerUri, TUriTemplateMultiTenancyUserManagement.TMultiTenantBaseUri, httpClient: _client);
			ProjectCatalogHelper = new RestClientHelpersWithTenant(MultiTenancyConstants.ServerUri, "api/ProjectCatalog", httpClient: _client);
            // As in the URI constructor, this prompt manager uses Server.AiCacheManager, not the
            // _aiCacheManager created a few lines above.
            AiPromptManager aiPromptManager = AiPromptManager.Build(Server, Server.AiCacheManager);
			_aiCommands = new AiCommands(aiPromptManager);
			_llmClientServiceHelper = new LLMClientService();
        }

        /// <summary>
        /// Builds a fresh config on every call, with the access token taken from
        /// AzureVaultContext.GitBookKey. GetGitBookProvider calls it at most once per client, when
        /// it creates the provider.
        /// </summary>
        private GitBookConfig GetGitBookConfig() => new()
        {
            ApiAccessToken = AzureVaultContext.GitBookKey,
            OrganizationId = "YOUR_GITBOOK_ORGANIZATION_ID",
            SiteId = "YOUR_GITBOOK_SITE_ID"
        };

        /// <summary>
        /// Double-checked creation. The outer null test skips the lock once the provider exists.
        /// The inner test stops a second thread that waited on the lock from building another
        /// provider after the first one finished.
        /// </summary>
        private GitBookProvider GetGitBookProvider()
        {
            if (_gitBookProvider == null)
            {
                lock (_gitBookProviderLock)
                {
                    if (_gitBookProvider == null)
                    {
                        _gitBookProvider = new GitBookProvider(GetGitBookConfig());
                    }
                }
            }

            return _gitBookProvider;
        }

        /// <summary>
        /// The service name that the base class uses for this client.
        /// </summary>
        protected override string ServiceName => ServerConstants.ServiceName;

        /// <summary>
        /// Inside a server process this is the component host registered for the current tenant
        /// name. It falls back to Server when no instance is found, and outside a server it is
        /// always Server. Tenant-scoped work such as database info saves, swagger generation and
        /// Python runs uses Host.
        /// </summary>
        protected IServerComponentHost Host
            => JaldaLinContext.IsServer
                ? JaldaLinContext.GetInstance(TenantContext.TenantName) ??
                  Server
                : Server;

        /// <summary>
        /// IsClusterDbConfigured reads this first and answers false when it is false.
        /// </summary>
        public bool NeedsRepository => Server.NeedsRepository;

        /// <summary>
        /// The handler allows TLS 1.2 only, and the timeout is five minutes. That timeout covers
        /// every REST helper built on this client.
        /// </summary>
        private HttpClient CreateClient()
        {
            var httpClient = new HttpClient(new HttpClientHandler()
            {
                SslProtocols = SslProtocols.Tls12
            });
            httpClient.Timeout = TimeSpan.FromMinutes(5);
            return httpClient;
        }
        
        /// <summary>
        /// The function list comes straight from the in-process server. Like most calls in this
        /// class, it goes through ServerResponseHandlers.Run.
        /// </summary>
        public Core.FunctionInfo[] GetFunctions()
        {
	        return ServerResponseHandlers.Run(() => Server.GetFunctionList());
        }

        public Core.FunctionInfo GetFunction(string functionSignature)
        {
	        return ServerResponseHandlers.Run(() => Server.GetFunction(functionSignature));
        }

        /// <summary>
        /// Admin writes in this class pass a new UserInfo(true) in place of a caller-supplied user.
        /// </summary>
        public void SaveServerProfile(ServerProfile profile)
        {
	        ServerResponseHandlers.Run(() => Admin.SaveServerProfile(profile, new UserInfo(true)));
        }

        public (bool, ErrorInfo) IsRepositoryConfigured()
        {
	        return ServerResponseHandlers.Run(() => Admin.IsRepositoryConfigured());
        }

        public void DeleteServerProfile(string name)
        {
	        ServerResponseHandlers.Run(() => Admin.DeleteServerProfile(name, new UserInfo(true)));
        }

        public void LogErrorEvent(ErrorInfo errorInfo, string component = null)
        {
	        ServerResponseHandlers.Run(() => Server.LogErrorEvent(errorInfo, component));
        }

        public void LogEvent(ServerEvent serverEvent)
        {
            Server.RaiseServerEvent(serverEvent);
        }

        /// <summary>
        /// RunAndReturn passes jobId and newPriority into the lambda as arguments. The lambda
        /// parameters shadow the method parameters with the same names.
        /// </summary>
        public int ChangeJobPriority(long jobId, JobPriority newPriority)
        {
	        return ServerResponseHandlers.RunAndReturn(
		        (jobId, newPriority) => Server.JobManager.ChangeJobPriority(jobId, newPriority),
		        jobId, newPriority);
        }

        /// <summary>
        /// Saves through Admin, then reloads the cache, so a later read of ClusterSettings returns
        /// what was just saved.
        /// </summary>
        public void SaveClusterSettings(ClusterSettings properties)
		{
	        ServerResponseHandlers.Run(() => Admin.SaveClusterSettings(properties, new UserInfo(true)));
	        _clusterSettings = LoadClusterSettings();
		}

        /// <summary>
        /// Same save-then-reload order as SaveClusterSettings, applied to the general
        /// configurations cache.
        /// </summary>
        public void SaveGeneralConfigurations(GeneralConfigurations properties)
        {
	        ServerResponseHandlers.Run(() => Admin.SaveGeneralConfigurations(properties, new UserInfo(true)));
	        _generalConfigurations = LoadGeneralConfigurations();
        }

        /// <summary>
        /// A server without a repository reports false here, whatever the health monitor would say.
        /// </summary>
        public bool IsClusterDbConfigured()
        {
	        if (!NeedsRepository)
	        {
		        return false;
	        }

	        return Server.HealthMonitor.IsClusterDbConfigured;
        }

        /// <summary>
        /// Blocks on the Admin task's Result and is not wrapped in ServerResponseHandlers, so an
        /// exception from Admin reaches the caller as the task raised it.
        /// </summary>
        public ServerConnectPropertiesGeneral LoadServerConnectPropertiesGeneral()
        {
	        return Admin.LoadServerConnectPropertiesGeneral().Result;
        }

        public Task<bool> IsClusterDbConfiguredAsync()
        {
            return AsyncHelpers.Start(() => IsClusterDbConfigured());
        }

        /// <summary>
        /// Steps run in order. First a queue message carrying the host name is published, and only
        /// when a bus exists. Next the info is written to the server's database info file. Last the
        /// ClusterRepoInfo modified event is raised. The returned task has already completed.
        /// </summary>
        public Task SaveServerDatabaseInfoAsync(DatabaseInfo serverDatabaseInfo)
        {
            // Host.Name puts the tenant's host name in the message, not the name of the wrapped
            // server.
            var queueMessage = new ServerDatabaseInfoQueueMessage(serverDatabaseInfo, Host.Name);
            JaldaLinContext.MassTransitBus?.Publish(queueMessage);
            
            var response = Admin.SaveServerDatabaseInfo(Server.ServerDbInfoFilePath, serverDatabaseInfo);
            Host.RaiseConfigInfoModified(ConfigInfoType.ClusterRepoInfo, ConfigInfoAction.Modified);

            return Task.FromResult(response);
        }

        /// <summary>
        /// Reads from the same file path that SaveServerDatabaseInfoAsync writes to, blocking on
        /// the Admin task's Result.
        /// </summary>
        public Task<DatabaseInfo> LoadServerDatabaseInfoAsync()
        {
            return AsyncHelpers.Start(() => Admin.LoadServerDatabaseInfo(Server.ServerDbInfoFilePath).Result);
        }

        public DatabaseInfo LoadServerDatabaseInfo()
		{
            return ServerResponseHandlers.Run(() => Admin.LoadServerDatabaseInfo(Server.ServerDbInfoFilePath).Result);
		}

        public void SaveServerConnectProperties(ServerConnectProperties properties)
		{
            ServerResponseHandlers.Run(() => Admin.SaveServerConnectProperties(Server.AdminFilePath, properties));
        }

		public ServerConnectProperties LoadServerConnectProperties()
		{
            return ServerResponseHandlers.Run(() => Admin.LoadServerConnectProperties());
        }

		public void ServerOperation(ServerRequestType requestType)
		{
            ServerResponseHandlers.Run(() => Server.ServerOperation(requestType, new UserInfo(true)));
		}

        public void ServerRestart()
		{
            ServerResponseHandlers.Run(() => Server.ServerRestart());
		}

        /// <summary>
        /// The job is passed as job as Job, so an IJob that is not a Job reaches the preview server
        /// as null.
        /// </summary>
        public long StartPreviewJob(IJob job)
		{
            return ServerResponseHandlers.RunAndReturn(
                PreviewServer.StartPreviewJob, job as Job, new UserInfo(true));
		}

		public void TerminatePreviewJob(long jobId)
		{
            ServerResponseHandlers.Run(PreviewServer.TerminatePreviewProcess, jobId, new UserInfo(true));
		}

        public JobMonitoringInfoBase GetPreviewJobMonitoringInfo(MonitoringRequestInfo requestInfo)
		{
            return ServerResponseHandlers.Run(PreviewServer.GetPreviewJobMonitoringInfo, requestInfo);
		}

		public void DisposePreviewJob(long jobId)
		{
            ServerResponseHandlers.Run(PreviewServer.DisposePreviewProcess, jobId);
		}

        /// <summary>
        /// The request's UserInfo is overwritten with a new UserInfo(true) before it is sent, so
        /// the caller's value is replaced.
        /// </summary>
        public PreviewResponse GetPreviewData(PreviewDataRequest requestInfo)
        {
            requestInfo.UserInfo = new UserInfo(true);
            return ServerResponseHandlers.Run(
                PreviewServer.GetPreviewData, requestInfo);
		}

        public LineageGraphResponse GetLineageGraph(LineageGraphReqeust request)
        {
	        return ServerResponseHandlers.Run(Server.GetLineageGraph, request);
        }

        /// <summary>
        /// Runs directly on the server, outside ServerResponseHandlers.
        /// </summary>
        public void GenerateLineageOnServer() => Server.GenerateLineageOnServer();

        /// <summary>
        /// Like GetPreviewData, this replaces the request's UserInfo. It goes to the main server,
        /// not the preview server.
        /// </summary>
        public VisualizeResponse GetVisualizeData(PreviewVisualizeRequest requestInfo)
        {
	        requestInfo.UserInfo = new UserInfo(true);
	        return ServerResponseHandlers.Run(Server.GetVisualizeData,
		        requestInfo);
		}

        /// <summary>
        /// Blocks on the Admin task and returns the dictionary it yields.
        /// </summary>
        public Dictionary<string, string> LoadStartItemsForDeployment(long deploymentId, FileType[] fileTypes)
        {
            return Admin.LoadStartItemsForDeployment(deploymentId, fileTypes).Result;
        }

        public bool DoesRecordExistInRepository(string nameOrPath, MonitorableItemTypes itemType)
        {
            return Server.DoesRecordExistInRepository(nameOrPath, itemType);
        }

        public TestflowGenerationResponse SaveDeploymentAndGenerateTestflow(Deployment deployment)
        {
	        return ServerResponseHandlers.Run(() =>
		        Server.SaveDeploymentAndGenerateTestflows(deployment, new UserInfo(true)));
        }

        public IServerComponentPortalManager PortalManager => Server.PortalManager;

        public bool SendTestEmail(MailRequest mailRequest)
        {
	        return ServerResponseHandlers.Run(() => Server.SendTestEmail(mailRequest));
        }

        public void RemoveArchiveCache(string projectFilePath) => Server.RemoveArchiveCache(projectFilePath);

        public bool SetLicenseKey(LicenseKeyRegistrationModel registration)
        {
	        return ServerResponseHandlers.Run(() => Server.SetLicense(registration));
        }

        public bool DeactivateLicense()
        {
	        return ServerResponseHandlers.Run(() => Server.DeactivateLicense());
        }

        public LicenseActivationStatus UpdateLicense(bool restartTenant)
        {
	        return ServerResponseHandlers.Run(() => Server.UpdateLicense(restartTenant));
        }

        public Task<bool> ActivateLicenseAsync(LicenseKeyActivateModel model)
        {
	        return Task.FromResult(ServerResponseHandlers.Run(() => Server.ActivateLicense(model)));
        }

        public LicenseInfo2 GetServerLicenseInfo()
		{
	        return ServerResponseHandlers.Run(() => Server.GetServerLicenseInfo());
		}

        /// <summary>
        /// Sends an HTTP GET to the landlord service. The provider fills the {provider} segment of
        /// the URI template.
        /// </summary>
        public bool AuthenticateUser(UserAuthenticationProvider provider)
        {
	        return MultitenancyHelper.Get<bool>(
		        UriTemplates.BuildUri("AuthenticateUser/{provider}", provider));
        }

        public IEnumerable<RegressionInfo> GetRegressionInfo(RegressionInfoQueryFilter filter)
        {
	        return ServerResponseHandlers.Run(() => Server.GetRegressionInfo(filter, new UserInfo(true)));
        }

        /// <summary>
        /// Blocks on the script task's Result.
        /// </summary>
        public RunPythonResponse RunAutoLayoutScript(string sourceFile, string outputFile, PythonScriptType scriptType)
        {
            return AutoLayoutServerHelper.RunAutoLayoutScript(
                sourceFile, outputFile, scriptType).Result;
        }

        /// <summary>
        /// Starts a reader on the server and returns its id. FetchNextAtl pages rows for that id,
        /// count at a time, and GetReaderMetadata describes the same reader.
        /// </summary>
        public Guid ExecuteAtlReader(IAtlContext query)
        {
	        return ServerResponseHandlers.Run(() => Server.ExecuteReader(query));
        }

        public AtlServerDataObject[] FetchNextAtl(Guid id, int count)
        {
	        return ServerResponseHandlers.Run(() => Server.FetchNext(id, count));
        }

        public AtlReaderMetadata GetReaderMetadata(Guid reader)
        {
	        return ServerResponseHandlers.Run(() => Server.GetReaderMetadata(reader));
        }

        public Task<TestflowGenerationResponse> GenerateTestFlowAsync(Endpoint endpoint, bool createSharedConnection)
        {
	        return AsyncHelpers.Start(() => GenerateTestFlow(endpoint, createSharedConnection));
        }

        public RunRResponse RunRScript(string RScript) => ServerResponseHandlers.Run(() => Server.RunRScript(RScript));

        public RunRResponse GetRProgress(string RScript)
            => ServerResponseHandlers.Run(() => Server.GetRScriptProgress(RScript));

        public RunRResponse GetRModelHeaders(string RDSPath) => ServerResponseHandlers.Run(() => Server.GetRModelHeaders(RDSPath));
        
        public RunPyResponse GetPyProgress(string PyScript)
            => ServerResponseHandlers.Run(() => Server.GetPyScriptProgress(PyScript));

        public RunPyResponse RunPyScript(string PyScript) => ServerResponseHandlers.Run(() => Server.RunPyScript(PyScript));

        /// <summary>
        /// Starts the graph deployment and returns before it ends. DeployApiDashboardGraphsAsync
        /// runs the same call and hands back the task.
        /// </summary>
        public void DeployApiDashboardGraphs()
        {
            Task.Run(() =>
            {
                Server.AddApiPublishingDefaultGraphs();
            });
        }

        /// <summary>
        /// Replaces the cached settings with a fresh load without saving anything.
        /// </summary>
        public void RefreshClusterSettings()
        {
	        _clusterSettings = LoadClusterSettings();
        }

        public IEnumerable<string> GetDeploymentItems(long id)
        {
	        return Server.GetProjectDeploymentItems(id);
        }

        /// <summary>
        /// Both artifact list members call the same provider method, so the data source browser
        /// gets the full list too.
        /// </summary>
        public List<ResourceCatalogArtifact> GetArtifacts()
        {
	        return _resourceCatalogArtifactProvider.GetAllCatalogArtifacts();
        }

        public List<ResourceCatalogArtifact> GetArtifactsForDataSourceBrowser()
        {
	        return _resourceCatalogArtifactProvider.GetAllCatalogArtifacts();
        }

        /// <summary>
        /// The provider takes the user name first and the id or path second, the reverse of this
        /// method's order.
        /// </summary>
        public ResourceCatalogArtifact GetArtifactById(long id, string username = null)
        {
	        return _resourceCatalogArtifactProvider.GetCatalogArtifactById(username, id);
        }

        public ResourceCatalogArtifact GetArtifactByPath(string path, string username = null)
        {
	        return _resourceCatalogArtifactProvider.GetCatalogArtifactByPath(username, path);
        }

        public IEnumerable<ResourceCatalogArtifact> GetArtifacts(CatalogArtifactFilter filter, string username = null)
        {
	        return _resourceCatalogArtifactProvider.GetArtifacts(filter, username);
        }

        public Deployment GetArtifactDeployment(CatalogArtifactFilter filter, string username = null)
        {
	        return _resourceCatalogArtifactProvider.GetArtifactDeployment(filter, username);
        }

        public string GetArtifactXmlByPath(string path, string username = null)
        {
	        return _resourceCatalogArtifactProvider.GetCatalogArtifactXmlByPath(username, path);
        }

        public void ClearEtagsCache() => Admin.ClearEtagsCache();

        public Task<string> UploadFileOnCluster(FileUploadSettings fileUploadSettings)
        {
	        return AsyncHelpers.Start(() => UploadFileOnInProc(fileUploadSettings));
        }

        /// <summary>
        /// The file is copied to a temp-directory path built from TargetFileName, or else to
        /// TargetFilePath. Overwrite is allowed only when TargetFileName is set. With encryption
        /// on, the file is encrypted in place, using the same path as source and target. The work
        /// finishes before the completed task is returned.
        /// </summary>
        public Task<string> UploadFileOnServer(FileUploadSettings fileUploadSettings, bool isTempDirectory)
        {
	        string targetFilePath;

	        if (isTempDirectory)
	        {
		        // Example: with TargetFileName "a.csv" the target is the temp directory joined
		        // with "a.csv", and overwrite is true because the name is set.
		        targetFilePath = Path.Combine(TempFileManager.TempDirectory, fileUploadSettings.TargetFileName);
	        }
	        else
	        {
		        targetFilePath = fileUploadSettings.TargetFilePath;
	        }

	        bool overwrite = fileUploadSettings.TargetFileName != null;
	        FilePath.Copy(fileUploadSettings.UserFilePath, targetFilePath, overwrite);

	        if (fileUploadSettings.EncryptFile)
	        {
		        Encrypt.FileEncrypt(targetFilePath, targetFilePath);
	        }
	        
	        return Task.FromResult(targetFilePath);
        }

        /// <summary>
        /// The endpoint status update runs on a task from Task.Run, which this method returns.
        /// </summary>
        public Task UpdateActiveEndpointStatus(Endpoint endpoint)
        {
	        return Task.Run(() => Server.UpdateEndpointStatus(endpoint));
        }

        /// <summary>
        /// Uses the private RunAsync wrapper, so SetCertificateSetting runs through
        /// AsyncHelpers.Start.
        /// </summary>
        public Task SetCertificateSettingAsync(Core.CertificateSettings certificateSettings)
        {
	        return RunAsync(() => SetCertificateSetting(certificateSettings));
        }

        public Task RemoveAllDeployments()
        {
            return RunAsync(() => Admin.RemoveAllDeployments());
        }

        /// <summary>
        /// The job, preview, server and configuration Async members from here on pass the
        /// synchronous member of the same name to AsyncHelpers.Start and return its task.
        /// </summary>
        public Task<JobMonitoringInfoBase> GetJobMonitoringInfoAsync(MonitoringRequestInfo requestInfo)
        {
	        return AsyncHelpers.Start(() => GetJobMonitoringInfo(requestInfo));
        }

        public Task<JobInfo[]> GetJobInfosAsync(int count)
        {
	        return AsyncHelpers.Start(() => GetJobInfos(count));
        }

        public Task<JobInfo[]> GetJobInfosAsync(JobListFilter filter)
        {
	        return AsyncHelpers.Start(() => GetJobInfos(filter));
        }

        public Task<JobInfoShort[]> GetJobInfosShortAsync(long[] processIds)
        {
	        return AsyncHelpers.Start(() => GetJobInfosShort(processIds));
        }

        public Task<long> StartJobAsync(IJob job)
        {
	        return AsyncHelpers.Start(() => StartJob(job));
        }

        public Task<long> StartTestCaseJobAsync(IJob job)
        {
	        return AsyncHelpers.Start(() => StartTestCaseJob(job));
        }

        public Task<IEnumerable<RegressionInfo>> GetRegressionInfoAsync(RegressionInfoQueryFilter filter)
        {
	        return AsyncHelpers.Start(() => GetRegressionInfo(filter));
        }

        public Task TerminateJobAsync(long jobId, UserInfo userInfo = null)
        {
	        return AsyncHelpers.Start(() => TerminateJob(jobId, userInfo));
        }

        public Task<long> ResumeJobAsync(long jobId, long parentId = 0L, UserInfo userInfo = null)
        {
	        return AsyncHelpers.Start(() => ResumeJob(jobId, parentId, userInfo));
        }

        public Task<long> RerunJobAsync(long jobId, long parentId = 0L, UserInfo userInfo = null)
        {
	        return AsyncHelpers.Start(() => RerunJob(jobId, parentId, userInfo));
        }

        public Task<long> StartPreviewJobAsync(IJob job)
		{
	        return AsyncHelpers.Start(() => StartPreviewJob(job));
		}

        public Task TerminatePreviewJobAsync(long jobId)
        {
	        return AsyncHelpers.Start(() => TerminatePreviewJob(jobId));
        }

        public Task<JobMonitoringInfoBase> GetPreviewJobMonitoringInfoAsync(MonitoringRequestInfo requestInfo)
        {
	        return AsyncHelpers.Start(() => GetPreviewJobMonitoringInfo(requestInfo));
        }

        public Task<PreviewResponse> GetPreviewDataAsync(PreviewDataRequest requestInfo)
        {
	        return AsyncHelpers.Start(() => GetPreviewData(requestInfo));
        }

        public Task DisposePreviewJobAsync(long jobId)
		{
	        return AsyncHelpers.Start(() => DisposePreviewJob(jobId));
		}

        public Task<int> ChangeJobPriorityAsync(long jobId, JobPriority newPriority)
        {
	        return AsyncHelpers.Start(() => ChangeJobPriority(jobId, newPriority));
        }

        public Task DeleteJobInfosAsync(JobListFilter filter)
        {
	        return AsyncHelpers.Start(() => DeleteJobInfos(filter));
        }

        public Task<JobStatus> GetJobStatusAsync(long processId)
        {
	        return AsyncHelpers.Start(() => GetJobStatus(processId));
        }

        public Task<ErrorInfo> GetJobErrorInfoAsync(long processId)
        {
	        return AsyncHelpers.Start(() => GetJobErrorInfo(processId));
        }

        /// <summary>
        /// Overrides the base class's async server info by starting the synchronous GetServerInfo.
        /// </summary>
        public override Task<ServerMonitoringInfo> GetServerInfoAsync()
        {
	        return AsyncHelpers.Start(GetServerInfo);
        }

        public Task CheckServerHealthAsync()
        {
	        return AsyncHelpers.Start(CheckServerHealth);
        }

        public Task<ServerInfo> GetServerInfoDetailedAsync(string diagnosticsFilePath)
        {
	        return AsyncHelpers.Start(() => GetServerInfoDetailed(diagnosticsFilePath));
        }

        public Task StartServerDiagnosticsGenerationAsync(string diagnosticsFilePath)
        {
	        return AsyncHelpers.Start(() => StartServerDiagnosticsGeneration(diagnosticsFilePath));
        }

        public Task<ServerHealthInfo[]> GetServerHealthInfosAsync()
        {
	        return AsyncHelpers.Start(GetServerHealthInfos);
        }

        /// <summary>
        /// Reads the job counts from the job manager through the private GetJobCountInfo.
        /// </summary>
        public Task<JobCountDTO> GetJobCount()
        {
	        return AsyncHelpers.Start(GetJobCountInfo);
        }

        private JobCountDTO GetJobCountInfo()
        {
	        return Server.JobManager.GetJobCount();
        }

        public Task<ServerEvent[]> GetEventsAsync(ServerEventFilter filter)
        {
	        return AsyncHelpers.Start(() => GetEvents(filter));
        }

        public Task<ServerLogsResponseDTO> GetEventsWithCountAsync(ServerLogsRequestDTO filter)
        {
	        return AsyncHelpers.Start(() => GetEventsWithCount(filter));
        }

        public Task<VisualMonitorDocumentInfo> GetJobMonitoringVisualInfoAsync(long jobId)
        {
	        return AsyncHelpers.Start(() => GetJobMonitoringVisualInfo(jobId));
        }

        public Task SaveServerConnectPropertiesGeneralAsync(ServerConnectPropertiesGeneral properties)
        {
	        return AsyncHelpers.Start(() => SaveServerConnectPropertiesGeneral(properties));
        }

        public Task<ServerConnectPropertiesGeneral> LoadServerConnectPropertiesGeneralAsync()
        {
	        return AsyncHelpers.Start(LoadServerConnectPropertiesGeneral);
        }

        public Task SaveServerConnectPropertiesAsync(ServerConnectProperties properties)
        {
	        return AsyncHelpers.Start(() => SaveServerConnectProperties(properties));
        }

        public Task<ServerConnectProperties> LoadServerConnectPropertiesAsync()
        {
	        return AsyncHelpers.Start(LoadServerConnectProperties);
        }
        public Task StopJobAsync(long jobId)
        {
	        return AsyncHelpers.Start(() => StopJob(jobId));
        }

        public Task ServerOperationAsync(ServerRequestType requestType)
		{
	        return AsyncHelpers.Start(() => ServerOperation(requestType));
		}

		public Task ServerRestartAsync()
		{
	        return AsyncHelpers.Start(ServerRestart);
		}

		public Task LogErrorEventAsync(ErrorInfo errorInfo, string component = null)
		{
	        return AsyncHelpers.Start(() => LogErrorEvent(errorInfo, component));
		}

		public Task<FunctionInfo[]> GetFunctionsAsync()
        {
	        return AsyncHelpers.Start(GetFunctions);
        }

        public Task<FunctionInfo> GetFunctionAsync(string functionSignature)
        {
	        return AsyncHelpers.Start(() => GetFunction(functionSignature));
        }

        public Task<bool> ResetUserPasswordAsync(ResetPasswordModel resetPasswordModel)
        {
	        return AsyncHelpers.Start(() => ResetUserPassword(resetPasswordModel));
        }

        public Task<bool> RegisterUserAsync(RegisterModel info)
        {
	        return AsyncHelpers.Start(() => RegisterUser(info));
        }

        public Task<AuthModel> LoginUserAsync(LoginModel info)
        {
	        return AsyncHelpers.Start(() => LoginUser(info));
        }

        public Task<bool> LogoutUserAsync()
        {
	        return AsyncHelpers.Start(LogoutUser);
        }

        public Task<bool> SendTestEmailAsync(MailRequest mailRequest)
        {
	        return AsyncHelpers.Start(() => SendTestEmail(mailRequest));
        }

        public Task RemoveArchiveCacheAsync(string projectFilePath)
        {
	        return AsyncHelpers.Start(() => RemoveArchiveCache(projectFilePath));
        }

        public Task<bool> SetLicenseKeyAsync(LicenseKeyRegistrationModel key)
        {
	        return AsyncHelpers.Start(() => SetLicenseKey(key));
        }

        public Task<LicenseActivationStatus> UpdateLicenseAsync(bool restartTenant)
        {
	        return AsyncHelpers.Start(() => UpdateLicense(restartTenant));
        }

        public Task<bool> RegisterOnlineAsync(LicenseKeyRegistrationModel registrationModel)
        {
	        return AsyncHelpers.Start(() => RegisterOnline(registrationModel));
        }

        public Task<LicenseInfo2> GetServerLicenseInfoAsync()
		{
	        return AsyncHelpers.Start(GetServerLicenseInfo);
		}

		public Task<ScheduledJobTransfer[]> GetScheduledJobsAsync()
        {
	        return AsyncHelpers.Start(GetScheduledJobs);
        }

        public Task<ScheduledJobTransfer> GetScheduledJobAsync(long jobId)
        {
	        return AsyncHelpers.Start(() => GetScheduledJob(jobId));
        }

        public Task<long> StartScheduledJobAsync(long scheduledJobId)
        {
	        return AsyncHelpers.Start(() => StartScheduledJob(scheduledJobId));
        }

        public Task DeleteScheduledJobAsync(long id)
        {
	        return AsyncHelpers.Start(() => DeleteScheduledJob(id));
        }

        public Task<ScheduledJobTransfer> SaveScheduledJobAsync(ScheduledJobTransfer job)
        {
	        return AsyncHelpers.Start(() => SaveScheduledJob(job));
        }

        public Task<ServerProfile[]> GetServerProfilesAsync()
        {
	        return AsyncHelpers.Start(GetServerProfiles);
        }

        public Task<ServerProfile> LoadServerProfileAsync(string name)
        {
	        return AsyncHelpers.Start(() => LoadServerProfile(name));
        }

        public Task SaveServerProfileAsync(ServerProfile profile)
        {
	        return AsyncHelpers.Start(() => SaveServerProfile(profile));
        }

        public Task DeleteServerProfileAsync(string name)
        {
	        return AsyncHelpers.Start(() => DeleteServerProfile(name));
        }

        public Task<ClusterSettings> LoadClusterSettingsAsync()
        {
	        return AsyncHelpers.Start(LoadClusterSettings);
        }

        public Task SaveClusterSettingsAsync(ClusterSettings properties)
        {
	        return AsyncHelpers.Start(() => SaveClusterSettings(properties));
        }

        public Task<GeneralConfigurations> LoadGeneralConfigurationsAsync()
        {
	        return AsyncHelpers.Start(LoadGeneralConfigurations);
        }

        public Task SaveGeneralConfigurationsAsync(GeneralConfigurations properties)
        {
	        return AsyncHelpers.Start(() => SaveGeneralConfigurations(properties));
        }

        public Task DeployApiDashboardGraphsAsync()
        {
            return AsyncHelpers.Start(() => Server.AddApiPublishingDefaultGraphs());
        }

        public Task<Deployment[]> LoadDeploymentsAsync()
        {
	        return AsyncHelpers.Start(LoadDeployments);
        }

        /// <summary>
        /// Blocks on Admin's own task inside the started work and returns its result.
        /// </summary>
        public Task<IEnumerable<Deployment>> LoadNonAPIDeploymentsAsync()
        {
            return AsyncHelpers.Start(() => Admin.LoadNonAPIDeploymentsAsync().Result);
        }

        public Task<Dictionary<string, string>> LoadStartItemsInDeployment(long deploymentId, FileType[] fileTypes)
        {
            return AsyncHelpers.Start(() => Admin.LoadStartItemsForDeployment(deploymentId, fileTypes).Result);
        }

        public Task<Deployment> LoadDeploymentAsync(string name)
        {
	        return AsyncHelpers.Start(() => LoadDeployment(name));
        }

        public Task SaveDeploymentAsync(Deployment deployment)
        {
	        return AsyncHelpers.Start(() => SaveDeployment(deployment));
        }

        public Task DeleteDeploymentAsync(Deployment deployment)
        {
            return AsyncHelpers.Start(() => Admin.DeleteDeployment(deployment));
        }

        public Task<User[]> GetAllUsersAsync()
        {
	        return AsyncHelpers.Start(GetAllUsers);
        }

        public Task<User[]> LoadUsersAsync(UserQueryFilter filter)
        {
	        return AsyncHelpers.Start(() => LoadUsers(filter));
        }

        public Task<User> LoadUserAsync(long id)
        {
	        return AsyncHelpers.Start(() => LoadUser(id));
        }

        public Task SaveUserAsync(User user)
        {
	        return AsyncHelpers.Start(() => SaveUser(user));
        }

        public Task DeleteUserAsync(long id)
        {
	        return AsyncHelpers.Start(() => DeleteUser(id));
        }

        public Task ActivateUserAsync(User user)
        {
	        return AsyncHelpers.Start(() => ActivateUser(user));
        }

        public Task DeactivateUserAsync(User user)
        {
	        return AsyncHelpers.Start(() => DeactivateUser(user));
        }

        public Task<Role[]> LoadRolesAsync()
        {
	        return AsyncHelpers.Start(LoadRoles);
        }

        public Task<Role> LoadRoleAsync(long id)
        {
	        return AsyncHelpers.Start(() => LoadRole(id));
        }

        public Task SaveRoleAsync(Role role)
        {
	        return AsyncHelpers.Start(() => SaveRole(role));
        }

        public Task DeleteRoleAsync(long id)
        {
	        return AsyncHelpers.Start(() => DeleteRole(id));
        }

        public Task<SecurableResource[]> GetResourcesAsync(SecurableResourceType resourceType)
        {
	        return AsyncHelpers.Start(() => GetResources(resourceType));
        }

        public Task PurgeStaleJobsAsync()
		{
	        return AsyncHelpers.Start(PurgeStaleJobs);
		}

		public Task<VirtualDataModelInfo> LoadVirtualDataModelInfoAsync(string name)
		{
	        return AsyncHelpers.Start(() => LoadVirtualDataModelInfo(name));
		}

		public Task<VirtualDataModelInfo[]> LoadVirtualDataModelInfosAsync()
		{
	        return AsyncHelpers.Start(LoadVirtualDataModelInfos);
		}

		public Task SaveVirtualDataModelInfoAsync(VirtualDataModelInfo virtualDataModelInfo)
		{
	        return AsyncHelpers.Start(() => SaveVirtualDataModelInfo(virtualDataModelInfo));
		}

		/// <summary>
		/// Forwards the event list straight to Admin, outside ServerResponseHandlers.
		/// </summary>
		public bool WriteEventToServer(List<BaseEvent> @event)
        {
	        return Admin.WriteEventToServer(@event);
        }

        public Task DeleteVirtualDataModelInfoAsync(string name)
        {
	        return AsyncHelpers.Start(() => DeleteVirtualDataModelInfo(name));
		}

		public Task DeleteVirtualDataModelInfoAsync(VirtualDataModelInfo virtualDataModelInfo)
		{
	        return AsyncHelpers.Start(() => DeleteVirtualDataModelInfo(virtualDataModelInfo));
		}

		/// <summary>
		/// deleteAfterFetch defaults to true and is passed to the server unchanged. The started
		/// work blocks on the server's task.
		/// </summary>
		public Task<FileGetPostArgs> GetFileData(FileDataRequest requestInfo, bool deleteAfterFetch = true)
        {
	        return AsyncHelpers.Start(() => Server.GetFileData(requestInfo, deleteAfterFetch).Result);
        }

        public Task<EntityCacheInfoDetailed> GetCacheInfoDetailedAsync(string databaseName, string entityName)
        {
	        return AsyncHelpers.Start(() => GetCacheInfoDetailed(databaseName, entityName));
        }

        public Task<EntityCacheInfo[]> GetCacheInfosAsync(string databaseName)
        {
	        return AsyncHelpers.Start(() => GetCacheInfos(databaseName));
        }

        public Task<VirtualDbInfo> GetVirtualDatabaseInfoAsync(string databaseName)
        {
	        return AsyncHelpers.Start(() => GetVirtualDatabaseInfo(databaseName));
        }

        /// <summary>
        /// Host is read before Task.Run, so the tenant lookup, which reads
        /// TenantContext.TenantName, happens on the caller's thread rather than inside the task.
        /// </summary>
        public Task<string> GetOpenApiSwaggerDefinition(long deploymentid)
        {
			var host = Host;
			return Task.Run(() =>
			{
				// The generator is disposed as soon as Generate returns for the given deployment
				// id.
				using (var converter = new EndpointSwaggerGenerator(host))
				{
					return converter.Generate(deploymentid);
				}
			});
        }

        public async Task<VisualizeResponse> GetVisualizeDataAsync(PreviewVisualizeRequest requestInfo)
        {
            return await AsyncHelpers.Start(() => GetVisualizeData(requestInfo));
        }

        public async Task<RunRResponse> RunRScriptAsync(string RScript)
        {
            return await AsyncHelpers.Start(() => RunRScript(RScript));
        }

        public Task<ServerBrowserResource> LoadServerBrowserTreeDeployables(bool returnLast)
        {
	        return AsyncHelpers.Start(() => Admin.LoadServerBrowserTreeDeployables(returnLast).Result);
        }

        public async Task<RunRResponse> GetRProgressAsync(string RScript)
        {
            return await AsyncHelpers.Start(() => GetRProgress(RScript));
        }

        /// <summary>
        /// The overload with separate arguments uses the private UploadFileOnInProc overload, which
        /// works out the destination with GetDestinationPath.
        /// </summary>
        public Task<string> UploadFileOnCluster(string userFilePath, string targetPath, FileType targetType, bool encryptFile, string targetFileName = null)
        {
	        return AsyncHelpers.Start(() =>
        			UploadFileOnInProc(userFilePath, targetPath, targetType, encryptFile, targetFileName));
        }

        public Task<(string artifactFullName, bool isPermitted, string userRoleName)[]> GetAllPermittedCommandsAsync()
        {
	        return AsyncHelpers.Start(GetAllPermittedCommands);
        }

        /// <summary>
        /// True only when the host is named "default" and the context reports a cloud deployment.
        /// The result is already known when the method returns.
        /// </summary>
        public async Task<bool> AllowTenantManagement()
        {
            return await Task.FromResult(Host.Name == "default" && JaldaLinContext.IsCloudDeployment);
        }

        public void CancelTask()
        {
        }

        /// <summary>
        /// The task blocks on the server's plot task and passes its result on.
        /// </summary>
        public Task<PlotGenerationResponse> GeneratePlotFlow(PlotGenerationConfiguration configuration)
        {
	        return Task.Run(() => Server.GeneratePlot(configuration).Result);
        }

        public Task<Endpoint[]> LoadActiveEndpointForTestFlowGeneration(string[] artifactPaths)
        {
	        return Task.Run(() => Admin.LoadActiveEndpointForTestFlowGeneration(artifactPaths).Result);
        }

        public Task<string> GenerateAgentSwagger()
        {
	        return Task.Run(() => Server.GenerateAgentSwagger().Result);
        }

        /// <summary>
        /// Returns the certificate object it was given, not anything the server sends back.
        /// HandleServerErrorResponse runs on the Admin result inside the task.
        /// </summary>
        public async Task<ClientCertificate> SaveClientCertificate(ClientCertificate clientCertificate)
        {
	        await Task.Run(() => Admin.SaveClientCertificate(clientCertificate).HandleServerErrorResponse());
	        return clientCertificate;
        }

        public async Task<ClientCertificate> SavePartnerCertificate(ClientCertificate clientCertificate, AS2 as2)
        {
	        await Task.Run(() => Admin.SavePartnerCertificate(clientCertificate, as2).HandleServerErrorResponse());
	        return clientCertificate;
        }

        public Task<ClientCertificateList> GetCertificates()
        {
	        return Task.Run(() => Admin.GetCertificates().Result);
        }

        public Task<AS2CertificateList> GetAS2Certificates()
        {
	        return Task.Run(() => Admin.GetAS2Certificates().Result);
        }

        public Task RemoveCertificate(CertificateDTO certificateDTO)
        {
	        return Task.Run(() => Admin.RemoveCertificate(certificateDTO));
        }

        /// <summary>
        /// Starts the reload of cluster settings and server profiles and does not wait for it to
        /// finish.
        /// </summary>
        public void ReloadServerConfigurations()
        {
	        Task.Run(() => Server.ReloadClusterSettingAndServerProfiles());
        }

        /// <summary>
        /// Blocks on the Admin task's Result. The two legacy profile members below do the same.
        /// </summary>
        public bool IsUpgradedRepository(DatabaseInfo dbInfo)
        {
	        return Admin.IsUpgradedRepository(dbInfo).Result;
        }

        public List<LegacyServerProfile> GetLegacyServerProfiles(DatabaseInfo dbInfo)
        {
	        return Admin.GetLegacyServerProfiles(dbInfo).Result;
        }

        public void UpgradeServerProfile(ServerProfileUpgradeRequest request)
        {
	        Admin.UpgradeServerProfile(request);
        }

        /// <summary>
        /// Lets void members be exposed as tasks by passing the action to AsyncHelpers.Start.
        /// </summary>
        private Task RunAsync(Action action)
        {
	        return AsyncHelpers.Start(action);
        }

        /// <summary>
        /// Copies the user's file into the deployment directory from freshly loaded cluster
        /// settings, not the cached ones. An empty string means no deployment directory is
        /// configured. The chosen path is stored back on the settings object and also returned.
        /// </summary>
        private string UploadFileOnInProc(FileUploadSettings fileUploadSettings)
        {
	        string localDir = LoadClusterSettings()?.DeploymentDirectory?.Path;

	        if (string.IsNullOrEmpty(localDir))
	        {
		        return string.Empty;
	        }

	        // Overwrite is allowed only when an explicit target file name is given.
	        bool overwrite = fileUploadSettings.TargetFileName != null;
	        fileUploadSettings.TargetFilePath = fileUploadSettings.GetDestinationPath(localDir);
	        FilePath.Copy(fileUploadSettings.UserFilePath, fileUploadSettings.TargetFilePath, overwrite);

	        if (fileUploadSettings.EncryptFile)
	        {
		        Encrypt.FileEncrypt(fileUploadSettings.TargetFilePath, fileUploadSettings.TargetFilePath);
	        }

	        return fileUploadSettings.TargetFilePath;
        }

        public Task<bool> DeleteFilesFromCluster(string[] filePaths)
        {
            return Server.DeleteFilesFromCluster(filePaths);
        }

        public Task<bool> ChangePasswordAsync(ChangePasswordModel info)
        {
	        return AsyncHelpers.Start(() => ChangePassword(info));
        }

        public async Task<RunPyResponse> RunPyScriptAsync(string PyScript)
        {
            return await AsyncHelpers.Start(() => RunPyScript(PyScript));
        }

        /// <summary>
        /// Same flow as the settings-object overload. Here the destination comes from
        /// GetDestinationPath, and the path is only returned, not stored anywhere.
        /// </summary>
        private string UploadFileOnInProc(string userFilePath, string targetPath, FileType targetType, bool encryptFile, string targetFileName = null)
        {
	        string localDir = LoadClusterSettings()?.DeploymentDirectory?.Path;

	        if (string.IsNullOrEmpty(localDir))
	        {
		        return string.Empty;
	        }

	        bool overwrite = targetFileName != null;
	        targetPath = GetDestinationPath(localDir, userFilePath, targetPath, targetType, targetFileName);

	        FilePath.Copy(userFilePath, targetPath, overwrite);

	        if (encryptFile)
	        {
		        Encrypt.FileEncrypt(targetPath, targetPath);
	        }

	        return targetPath;
        }

        /// <summary>
        /// A non-empty specified path wins outright. With a target file name, a unique name is
        /// chosen in the directory for that name and file type. Without one, the user file's name,
        /// minus its extension, gets the file type's extension. Example: with user file orders.txt
        /// and no target name, the result is the directory joined with "orders" plus that
        /// extension.
        /// </summary>
        private string GetDestinationPath(string directory, string userFilePath, string specifiedTargetPath,
            FileType targetType, string targetFileName = null)
        {
	        if (!string.IsNullOrEmpty(specifiedTargetPath))
	        {
		        return specifiedTargetPath;
	        }

	        string originalName = !string.IsNullOrEmpty(targetFileName)
		        ? targetFileName
		        : FilePath.GetFileNameWithoutExtension(userFilePath);

	        string desiredFileName = !string.IsNullOrEmpty(targetFileName)
		        ? FilePath.GetUniqueFileName(directory, originalName, targetType)
		        : (originalName + targetType.GetExtention());

	        return FilePath.Combine(directory, desiredFileName);
        }

        /// <summary>
        /// The prompt members need the prompt info manager from the server-instance constructor.
        /// </summary>
        public void AddAiPrompt(AIPromptInfo aiPrompt)
        {
	        aiPromptInfoManager.AddAiPrompt(aiPrompt);
        }

        public List<AIPromptInfo> GetAllAiPrompts()
        {
	        return aiPromptInfoManager.GetAllAiPrompts();
        }

        public void AddDefaultAiPrompts()
        {
	        aiPromptInfoManager.AddDefaultAiPrompts();
        }

        /// <summary>
        /// Returns whatever TryGetCacheResult yields for the key.
        /// </summary>
        public AiCacheResponseModel GetCacheResult(string key)
        {
	        return _aiCacheManager.TryGetCacheResult(key);
        }

        public bool SetCacheResult(AiCache result)
        {
	        return _aiCacheManager.TrySetCacheResult(result);
        }

        /// <summary>
        /// Both values are escaped with Uri.EscapeDataString before going into the query. For
        /// example, a tenant name "a b" is sent as "a%20b".
        /// </summary>
        public async Task<bool> CheckIfUserExistsInTenant(string tenantName, string email)
        {
	        var url =
		        $"{"CheckUserExistsInTenant"}?tenantName={Uri.EscapeDataString(tenantName)}&email={Uri.EscapeDataString(email)}";
	        return await MultitenancyHelper.GetAsync<bool>(url);
        }

        public async Task<bool> CheckIfUserAuthorizeForTenant(string tenantName, string email)
        {
	        var url =
		        $"{"CheckUserAuthorizeForTenant"}?tenantName={Uri.EscapeDataString(tenantName)}&email={Uri.EscapeDataString(email)}";
	        return await MultitenancyHelper.GetAsync<bool>(url);
        }

        /// <summary>
        /// Posts the token request to the landlord service and returns the token it sends back.
        /// </summary>
        public AzureToken AuthenticateAzureUser(TokenRequest tokenRequest)
        {
	        return MultitenancyHelper.Post<AzureToken, TokenRequest>(UriTemplates.BuildUri("GetAzureToken"),
		        tokenRequest);
        }

        public AzureToken RefreshAzureAuthTokenWithAccessToken(TokenRequest tokenRequest)
        {
	        return MultitenancyHelper.Post<AzureToken, TokenRequest>(
		        UriTemplates.BuildUri("RefreshAzureAuthTokenUsingAccessToken"), tokenRequest);
        }

        /// <summary>
        /// IsLocalAccount goes into the query through bool formatting, so the query holds True or
        /// False. The policy name defaults to the local account sign-in policy.
        /// </summary>
        public AzureToken RefreshAzureAuthToken(TokenRequest tokenRequest, bool IsLocalAccount,
	        string policyName = "B2C_1_signin_local_account")
        {
	        var url = $"{"RefreshAzureAuthToken"}?isLocalAccount={IsLocalAccount}&policyName={policyName}";
	        return MultitenancyHelper.Post<AzureToken, TokenRequest>(url,
		        tokenRequest);
        }

        public AzureToken RefreshPublicClientAzureAuthToken(TokenRequest tokenRequest)
        {
	        return MultitenancyHelper.Post<AzureToken, TokenRequest>(UriTemplates.BuildUri("RefreshPublicClientAzureAuthToken"), tokenRequest);
        }

        /// <summary>
        /// Async version of LoadTenants, posting the same filter to "AllTenants".
        /// </summary>
        public async Task<TenantInfoDTO[]> LoadTenantsAsync(TenantInfoFilter filter)
        {
            return await MultitenancyHelper.PostAsync<TenantInfoDTO[], TenantInfoFilter>(UriTemplates.BuildUri("AllTenants"), filter);
        }

        /// <summary>
        /// The email is posted as the request body, not placed in the query.
        /// </summary>
        public User GetUser(string email)
        {
	        return MultitenancyHelper.Post<User, string>(UriTemplates.BuildUri("GetUser"),email);
        }

        /// <summary>
        /// A null access token or user name is sent as an empty string. The platform goes in by its
        /// enum name.
        /// </summary>
        public async Task<User> AuthenticateUserForPortalAsync(String accessToken, Platform platform, String username)
        {
	        var url = $"{"AuthenticateAzureUser"}?accessToken={Uri.EscapeDataString(accessToken ?? string.Empty)}&platform={platform}&username={Uri.EscapeDataString(username ?? string.Empty)}";
	        return await MultitenancyHelper.GetAsync<User>(url);
        }

        /// <summary>
        /// The hard cast throws InvalidCastException for an IJob that is not a Job.
        /// CheckLocalServer may change the job before it starts, and the job's own UserInfo is
        /// passed to the job manager.
        /// </summary>
        public long StartJob(IJob job)
        {
            var jobInstance = (Job) job;
            CheckLocalServer(jobInstance);
            return ServerResponseHandlers.RunAndReturn(
                (job1, userInfo) => Server.JobManager.StartJob(job1, userInfo), job as Job, job.UserInfo);
        }

        /// <summary>
        /// A null userInfo is passed to the job manager as is. No default user is put in its place.
        /// </summary>
        public void TerminateJob(long jobId, UserInfo userInfo = null)
        {
	        ServerResponseHandlers.Run(
		        (processId, userInfo1) => Server.JobManager.TerminateProcess(processId, userInfo1), jobId,
		        userInfo);
        }

        /// <summary>
        /// The lambda's parameters reuse the method's names and receive the values that
        /// RunAndReturn passes after it. RerunJob below has the same shape.
        /// </summary>
        public long ResumeJob(long jobId, long parentId = 0L, UserInfo userInfo = null)
		{
			return
				ServerResponseHandlers.RunAndReturn(
					(jobId, parentId, userInfo) => Server.JobManager.ResumeJob(jobId, parentId, userInfo), jobId,
					parentId, userInfo);
		}

        public long RerunJob(long jobId, long parentId = 0L, UserInfo userInfo = null)
		{
			return
				ServerResponseHandlers.RunAndReturn(
					(jobId, parentId, userInfo) => Server.JobManager.RerunJob(jobId, parentId, userInfo), jobId,
					parentId, userInfo);
		}

        /// <summary>
        /// Stopping always acts with a new UserInfo(true). TerminateJob, by contrast, takes the
        /// caller's user.
        /// </summary>
        public void StopJob(long jobId)
		{
            ServerResponseHandlers.Run(
                (processId, userInfo) => Server.JobManager.StopProcess(processId, userInfo), jobId, new UserInfo(true));
		}

        /// <summary>
        /// For an in-process server the job is marked as not single-threaded. Any other server
        /// leaves the job unchanged.
        /// </summary>
        private void CheckLocalServer(Job job)
		{
			if (!IsInprocServer)
			{
				return;
			}

			job.IsSingleThreaded = false;
		}

        /// <summary>
        /// Any exception from the job manager is replaced by the exception that
        /// BuildServerException builds from it.
        /// </summary>
        public long GetRunningProcessId(string filePath)
		{
			try
			{
				return Server.JobManager.FindRunningProcess(filePath);
			}
			catch (Exception ex)
			{
				throw BuildServerException(ex);
			}
		}

        /// <summary>
        /// The count is wrapped in a JobListFilter, so this is the filter overload limited to
        /// Count.
        /// </summary>
        public JobInfo[] GetJobInfos(int count)
        {
	        return ServerResponseHandlers.RunAndReturn((count, userInfo) =>
		        Server.JobManager.GetJobInfos(new JobListFilter { Count = count }, userInfo), count, new UserInfo(true));
        }

        public JobInfo[] GetJobInfos(JobListFilter filter)
        {
	        return ServerResponseHandlers.RunAndReturn(
		        (JobListFilter filter1, UserInfo userInfo) => Server.JobManager.GetJobInfos(filter1, userInfo), filter,
		        new UserInfo(true));
        }

        public JobInfoShort[] GetJobInfosShort(long[] processIds)
        {
	        return ServerResponseHandlers.RunAndReturn((processIds1 => Server.JobManager.GetJobInfosShort(processIds1)),
		        processIds);
        }

        /// <summary>
        /// Uses an explicit try/catch, so failures come out as the exception built by
        /// BuildServerException.
        /// </summary>
        public void DeleteJobInfos(JobListFilter filter)
		{
			try
			{
				var userInfo = new UserInfo(true);
                Server.JobManager.DeleteJobInfos(filter, userInfo);
			}
			catch (Exception ex)
			{
				throw BuildServerException(ex);
			}
		}

		public ServerInfo GetServerInfoDetailed(string diagnosticsFilePath)
		{
			return ServerResponseHandlers.Run(() => Server.HealthMonitor.GetServerInfoDetailed(new UserInfo(true), diagnosticsFilePath));
		}

        /// <summary>
        /// Called directly on the health monitor. Its exceptions are not wrapped.
        /// </summary>
        public void StartServerDiagnosticsGeneration(string diagnosticsFilePath)
        {
            Server.HealthMonitor.StartServerDiagnosticsGeneration(new UserInfo(true), diagnosticsFilePath);
        }

        public JobStatus GetJobStatus(long processId)
		{
			try
			{
				// With no server, this reports Unknown instead of throwing.
				if (Server == null)
				{
					return JobStatus.Unknown;
				}

				return Server.JobManager.GetJobStatus(processId);
			}
			catch (Exception ex)
			{
				throw BuildServerException(ex);
			}
		}

		public JobMonitoringInfoBase GetJobMonitoringInfo(MonitoringRequestInfo requestInfo)
		{
			return
				ServerResponseHandlers.Run(requestInfo =>
						Server.JobManager.GetJobMonitoringInfo(requestInfo),
					requestInfo);
		}

		public VisualMonitorDocumentInfo GetJobMonitoringVisualInfo(long jobId)
		{
			return
				ServerResponseHandlers.Run(
					processId => Server.JobManager.GetJobVisualMonitoringInfo(processId), jobId);
		}

		public ErrorInfo GetJobErrorInfo(long jobId)
		{
			return ServerResponseHandlers.Run(() => Server.JobManager.GetJobErrorInfo(jobId));
		}

		public void SaveServerConnectPropertiesGeneral(ServerConnectPropertiesGeneral properties)
        {
            Admin.SaveServerConnectPropertiesGeneral(properties);
        }

		/// <summary>
		/// The health monitor receives a new UserInfo(true) through the Run overload that takes an
		/// argument.
		/// </summary>
		public ServerHealthInfo[] GetServerHealthInfos()
		{
			return ServerResponseHandlers.Run(userInfo => Server.HealthMonitor.GetServerHealthInfos(userInfo), new UserInfo(true));
		}

        public ServerEvent[] GetEvents(ServerEventFilter filter)
		{
			return ServerResponseHandlers.Run(filter1 => Server.HealthMonitor.GetServerEvents(filter1), filter);
		}

        public ServerLogsResponseDTO GetEventsWithCount(ServerLogsRequestDTO filter)
        {
	        return ServerResponseHandlers.Run(filter1 => Server.HealthMonitor.GetServerEventsWithCount(filter1), filter);
        }

        public ScheduledJobTransfer[] GetScheduledJobs()
		{
			return ServerResponseHandlers.Run(userInfo => Server.ScheduledJobManager.GetScheduledJobs(userInfo)
				, new UserInfo(true));
		}

		public ScheduledJobTransfer GetScheduledJob(long scheduledJobId)
		{
			return ServerResponseHandlers.RunAndReturn((jobId, userInfo) => Server.ScheduledJobManager.GetScheduledJob(jobId, userInfo)
				, scheduledJobId, new UserInfo(true));
		}

		/// <summary>
		/// Uses RunAndReturn but discards the result, so the caller sees only completion or an
		/// exception.
		/// </summary>
		public void DeleteScheduledJob(long id)
		{
			ServerResponseHandlers.RunAndReturn(
				(id1, userInfo) => Server.ScheduledJobManager.DeleteScheduledJob(id1, userInfo), id,
				new UserInfo(true));
		}

		/// <summary>
		/// A null job reaches the manager as null. Because of job?.UserInfo, a job without a user
		/// is saved with a new UserInfo(true).
		/// </summary>
		public ScheduledJobTransfer SaveScheduledJob(ScheduledJobTransfer job)
		{
			return ServerResponseHandlers.RunAndReturn((job1, userInfo) => Server.ScheduledJobManager.SaveScheduledJob(job1, userInfo),
				job, job?.UserInfo ?? new UserInfo(true));
		}      

        public FtpConnectInfo ConnectInfo => null;

        public bool TestFSConnection(string sharedConnectionName)
		{
			return Server.TestFSConnection(sharedConnectionName);
		}

		/// <summary>
		/// Resolved from Server on every access, so every Admin call in this class goes to the
		/// current server's admin component.
		/// </summary>
		protected IServerComponentConfigUiSupport Admin => Server.Admin;

        /// <summary>
        /// Always reports true after clearing the user access context. LoginUser calls it before
        /// each login.
        /// </summary>
        public bool LogoutUser()
		{
            JaldaLinContext.UserAccess.LogoutUser();
            return true;
		}

        public User[] GetAllUsers()
        {
	        return ServerResponseHandlers.Run(Admin.GetAllUsers);
        }

        public User[] LoadUsers(UserQueryFilter filter)
        {
	        return ServerResponseHandlers.Run(() => Admin.LoadUsers(filter));
        }

        public User LoadUser(long id)
        {
	        return ServerResponseHandlers.Run(() => Admin.LoadUser(id));
        }

        public void SaveUser(User user)
        {
	        ServerResponseHandlers.Run(() => Admin.SaveUser(user, new UserInfo(true)));
        }

        public void DeleteUser(long id)
        {
	        ServerResponseHandlers.Run(() => Admin.DeleteUser(id, new UserInfo(true)));
        }

        public Role[] LoadRoles()
        {
	        return ServerResponseHandlers.Run(() => Admin.LoadRoles());
        }

        public Role LoadRole(long id)
        {
	        return ServerResponseHandlers.Run(() => Admin.LoadRole(id));
        }

        public void SaveRole(Role role)
        {
	        ServerResponseHandlers.Run(() => Admin.SaveRole(role, new UserInfo(true)));
        }

        public void DeleteRole(long id)
        {
	        ServerResponseHandlers.Run(() => Admin.DeleteRole(id, new UserInfo(true)));
        }

        public void PurgeStaleJobs()
		{
	        Server.JobManager.PurgeStaleJobs();
		}

        /// <summary>
        /// Both return empty arrays. The in-process client offers no securable resources or
        /// permitted commands here.
        /// </summary>
        public SecurableResource[] GetResources(SecurableResourceType resourceType) => Array.Empty<SecurableResource>();

        public (string, bool, string)[] GetAllPermittedCommands() => Array.Empty<(string, bool, string)>();

        public void SaveVirtualDataModelInfo(VirtualDataModelInfo virtualDataModelInfo)
		{
            ServerResponseHandlers.Run(() => Admin.SaveVirtualDataModelInfo(virtualDataModelInfo, new UserInfo(true)));
		}

        /// <summary>
        /// The delete is keyed by the object's Name, the same as the overload that takes a name.
        /// </summary>
        public void DeleteVirtualDataModelInfo(VirtualDataModelInfo virtualDataModelInfo)
		{
            ServerResponseHandlers.Run(() =>
                Admin.DeleteVirtualDataModelInfo(virtualDataModelInfo.Name, new UserInfo(true)));
        }

		public void DeleteVirtualDataModelInfo(string name)
		{
            ServerResponseHandlers.Run(() => Admin.DeleteVirtualDataModelInfo(name, new UserInfo(true)));
		}

		/// <summary>
		/// The endpoint members run the Admin call on Task.Run and block on its Result inside that
		/// task.
		/// </summary>
		public Task<IEnumerable<Endpoint>> GetAllEndpointsForDeployment(long deploymentId)
        {
            return Task.Run(() => Admin.GetAllEndpointsForDeployment(deploymentId).Result);
        }

        public Task<Endpoint> GetEndpoint(EndpointsLoadDetails endpoint)
        {
            return Task.Run(() => Admin.GetEndpoint(endpoint).Result);
        }

        public Task<IEnumerable<Endpoint>> GetAllEndpointsForDeployment(string deployment)
        {
            return Task.Run(() => Admin.GetAllEndpointsForDeployment(deployment).Result);
        }

        /// <summary>
        /// Calls Server.Admin directly, which is the same object that the Admin property returns.
        /// </summary>
        public EntityCacheInfo[] GetCacheInfos(string databaseName)
        {
            return ServerResponseHandlers.Run(databaseName => Server.Admin.GetEntityCacheInfos(databaseName),
                databaseName);
        }

		public bool IsLinuxServer => false;

        /// <summary>
        /// Loaded on first read by blocking on the Admin task, then cached until a save or refresh
        /// replaces it.
        /// </summary>
        public ClusterSettings ClusterSettings => _clusterSettings ??= Admin.LoadClusterSettings().Result;

        public GeneralConfigurations GeneralConfigurations => _generalConfigurations ??= Admin.LoadGeneralConfigurations().Result;

        public void SaveCloudConnections(CloudConnectionManager connections)
        {
			Server.SaveCloudConnections(connections);
        }

        public void AddCloudConnection(string key, FtpConnectInfo connection)
        {
			Server.AddCloudConnectionInfo(key, connection);
        }

        public void RemoveCloudConnection(string sharedConnectionName)
        {
			Server.RemoveCloudConnection(sharedConnectionName);
        }

        public IFSConnection GetCloudConnection(string sharedConnectionName)
        {
	        return Server.GetCloudConnection(sharedConnectionName);
        }

        /// <summary>
        /// Returns the description of each FSProviderType value.
        /// </summary>
        public string[] GetCloudProviderList()
        {
	        return EnumProcessor.GetDescriptions(typeof(FSProviderType)).ToArray();
        }

        /// <summary>
        /// Explicit interface member. The server takes the user name first and the connection name
        /// second, the reverse of this signature.
        /// </summary>
        FtpConnectInfo ITransferServerProxy.GetCloudConnection(string name, string username)
        {
            return Server.GetCloudFileConnection(username, name);
        }

        public FtpConnectInfo[] GetCloudConnections(string username = null)
        {
            return Server.GetCloudConnectionList(username);
        }

        public EmailConnectInfo[] GetEmailConnections(string username = null)
        {
            return this.Server.GetEmailConnectionList(username);
        }

        /// <summary>
        /// Database and REST API connection lookups also pass the user name before the connection
        /// name.
        /// </summary>
        public DatabaseInfo GetDatabaseConnection(string name, string username = null)
        {
            return Server.GetDbConnection(username, name);
        }

        public DatabaseInfo[] GetDatabaseConnections(string username = null)
        {
            return Server.GetDbConnectionList(username);
        }

        public LLMConnectInfo[] GetLLMConnections(string username = null)
        {
            return Server.GetLLMConnectionList(username);
        }

        public DatabaseInfo[] GetNoSqlConnections(string username = null)
        {
            return Server.GetNoSqlConnectionList(username);
        }

		public RestApiConnectInfo GetRestApiConnection(string name, string username = null)
        {
            return Server.GetRestApiConnection(username, name);
        }

        public RestApiConnectInfo[] GetRestApiConnections(string username = null)
        {
            return Server.GetRestApiConnectionList(username);
        }

        public IEnumerable<User> GetClientUsers(string roleName)
        {
	        return Enumerable.Empty<User>();
        }

        public void RunDataValidation(DataValidationParameterInfo validationObject)
        {
            Server.RunDataValidation(validationObject);
        }

        public async Task<List<DimModelEntity>> BuildDimensionalModel(string model)
        {
            return await _aiCommands.BuildDimensionalModel(model);
        }
        
        public async Task<List<ForeignKeyResponse>> InferRelationshipsThroughGPT(List<DataModelEntityAI> entities)
        {
            return await _aiCommands.InferRelationshipsThroughGPT(entities);
        }

        public async Task<string> GetBulkFilterExpression(string prompt)
        {
            return await _aiCommands.BuildBulkFilterExpression(prompt);
        }

        public async Task<Mapper[]> BuildMapsUsingAI(MapsModel model)
        {
            // Passes CancellationToken.None, so a map build started here cannot be cancelled
            // through this call.
            return await _aiCommands.BuildMapsUsingAI(model, CancellationToken.None);
        }

        public async Task<Mapper[]> MatchFieldsUsingAI(MapsModel model)
        {
            // Only the Sources and Targets of the model are passed on.
            return await _aiCommands.MatchFieldsUsingAI(model.Sources, model.Targets);
        }

        public async Task<string> BuildRegexUsingAI(string document)
        {
            return await _aiCommands.BuildRegex(document);
        }

        public async Task<string> BuildFixedLayoutUsingAI(string data)
        {
            return await _aiCommands.DetectFixedLengthFieldMarkers(data);
        }

        public async Task<Mapper[]> DetectFieldDomainUsingAI(FieldDomainModel model)
        {
            return await _aiCommands.DetectFieldDomain(model.CandidateTypes, model.Data);
        }

        public async Task<string> DetectDocumentTypeUsingAI(DocumentTypeModel model)
        {
            return await _aiCommands.DetectDocumentType(model.CandidateTypes, model.Document);
        }

        public async Task<DelimiterDetectionModel> DetectDelimiterUsingAI(string fileText)
        {
            return await _aiCommands.DetectDelimiter(fileText);
        }
        public async Task<List<AutoLayoutRegionModel>> DetectRmTemplateUsingAI(DocumentTemplateDetectorContext documentTemplateDetectorContext)
        {
            return await _aiCommands.DetectRmTemplate(documentTemplateDetectorContext);
        }

        public async Task<IEnumerable<int>> DetectFieldLengths(List<string> sampleLines, bool hasHeader)
        {
            return await _aiCommands.DetectFieldLengths(sampleLines, hasHeader);
        }

        /// <summary>
        /// The parameters are passed on in a different order: the server takes the query first and
        /// queryCount second.
        /// </summary>
        public Task<QueryResult> GetAIInferenceResponse(string queryCount, string query)
        {
            return AsyncHelpers.Run(() => Server.GetAIInferenceResponse(query, queryCount));
        }

        public Task<QueryResult> GetAiRouteResponse(string query, string outlets)
        {
            return AsyncHelpers.Run(() => Server.GetAiRouteResponse(query, outlets));
        }

        /// <summary>
        /// Returns the id that the server assigns to the training run. MonitorLLM takes that id.
        /// </summary>
        public long TrainLLM(TrainingRequest trainingInfo)
        {
	        return ServerResponseHandlers.Run(Server.StartLLMTraining, trainingInfo);
        }

        public MonitoringInfoLLM MonitorLLM(long id)
        {
	        return ServerResponseHandlers.Run(Server.GetLLMMonitoringInfo, id);
        }

        public void SetUpTrainingEnvironment(VMConnectInfo vMConnectInfo)
        {
	        Server.SetUpTrainingEnvironment(vMConnectInfo);
        }

        public string PredictLLM(string prompt, IHasLLMWeights properties)
        {
	        return ServerResponseHandlers.RunAndReturn(Server.PredictLLM, prompt, properties);
        }

        public string DownloadLLMWeights(long id, string llmName, string outputDirectory)
        {
	        return ServerResponseHandlers.RunAndReturn(Server.DownloadWeights, id, llmName, outputDirectory);
        }

        public string DeployLLMWeights(string deploymentFilePath, string status)
        {
	        return ServerResponseHandlers.RunAndReturn(Server.DeployLLMWeights, deploymentFilePath,  status);
        }

        public bool StopContainer(ContainerInfo containerInfo)
        {
	        return Server.StopContainer(containerInfo);
        }

        public string GetTrainingRequests(int port)
        {
	        return Server.GetTrainingRequests(port);
        }

        public bool ShutDownRemoteServer()
        {
	        return Server.ShutDownRemoteServer();
        }

        public VMSystemInfo GetVMSystemInfo()
        {
	        return ServerResponseHandlers.Run(Server.GetVMSystemInfo);
        }

        /// <summary>
        /// The server's embeddings are copied into a new List before being returned.
        /// </summary>
        public List<string> GetEmbeddings(VectorEmbeddingInfo embeddingInfo)
        {
	        return Server.GetEmbeddings(embeddingInfo).ToList();
        }

        public int GetModelDimension(VectorEmbeddingInfo embeddingInfo)
        {
	        return Server.GetModelDimension(embeddingInfo);
        }

        public List<string> GetIndices(VectorDatabaseInfo vectorDbInfo)
        {
	        return Server.GetIndices(vectorDbInfo).ToList();
        }

        public VectorDbIndex DescribeIndex(VectorDatabaseInfo vectorDbInfo)
        {
	        return Server.DescribeIndex(vectorDbInfo);
        }

        public bool TestVectorDbConnection(VectorDatabaseInfo vectorDbInfo) => Server.TestVectorDbConnection(vectorDbInfo);

        public bool TestEmbeddingConnection(VectorEmbeddingInfo vectorEmbeddingInfo)
        {
	        return Server.TestEmbeddingsConnection(vectorEmbeddingInfo);
        }

        /// <summary>
        /// The vector database members below run the server call synchronously and wrap its result
        /// in a finished task.
        /// </summary>
        public async Task<DatabaseInfo> LoadVectorDatabaseInfoAsync()
        {
	        return await Task.FromResult(Server.LoadVectorDatabaseInfo());
        }

        public async Task<bool> SaveVectorDatabaseInfoAsync(DatabaseInfo vectorDbInfo)
        {
            // Saves under the tenant host's name, not the wrapped server's name.
            return await Task.FromResult(Server.SaveVectorDatabaseInfo(vectorDbInfo, Host.Name));
        }

        public async Task<bool> CreateVectorDbSchemaAsync(DatabaseInfo vectorDbInfo)
        {
	        return await Server.CreateVectorDbSchema(vectorDbInfo);
        }

        public async Task<bool> UpgradeVectorDbSchemaAsync(DatabaseInfo vectorDbInfo)
        {
	        return await Server.UpgradeVectorDbSchema(vectorDbInfo);
        }

        public async Task<int> UpdateTemplateEmbeddingsAsync(DatabaseInfo dbInfo)
        {
            return await Server.UpdateTemplateEmbeddingsAsync(dbInfo);
        }

        public async Task<bool> IsVectorDbConfiguredAsync()
        {
	        return await Task.FromResult(Server.IsVectorDbConfigured());
        }

        /// <summary>
        /// Always returns an object and never null. When the product type is Ace, when no cloud
        /// resource record exists, or when the database raises DbProviderException, the result is a
        /// NullFtpConnectInfo. Otherwise the first record's XML Data becomes the connection.
        /// </summary>
        public FtpConnectInfo GetCloudStorageConnection()
        {
	        try
	        {
		        if (JaldaLinContext.ProductType == ProductType.Ace)
		        {
			        return new NullFtpConnectInfo();
		        }

		        // The persister and the connection both come from the tenant host. The connection
		        // is disposed when the method exits.
		        var persister = new CloudResourcePersister(Host.DbInfo);
		        using var conn = Host.CreateAndOpenConnection();
		        var cloudResourceInfo = persister.Query(new CloudResourceFilter(), conn).FirstOrDefault();

		        if (cloudResourceInfo == null)
		        {
			        return new NullFtpConnectInfo();
		        }

		        var ftpInfo = (FtpConnectInfo)XmlConverter.XmlToClassObject(cloudResourceInfo.Data, typeof(FtpConnectInfo));
		        return ftpInfo;
	        }
	        catch (DbProviderException e)
	        {
		        // The database error is raised as a handled exception event before the null
		        // connection is returned. Other exception types propagate to the caller.
		        JaldaLinContext.EventManager.RaiseEvent(new HandledExceptionEvent(e));
		        return new NullFtpConnectInfo();
	        }
        }

        public void BuildRepo(DatabaseInfo dbInfo)
        {
	        // Builds the tenant repository and registers it in the multi-tenant database, using
	        // the application's configuration.
	        var repoBuilder = new MultitenantRepositoryBuilder(dbInfo, AppInitializer.AppConfig);
	        repoBuilder.BuildTenantRepoAndAddToMultiTenantDb();
		}

        private async void SetupVectorDatabaseSchema(DatabaseInfo vectorDbInfo)
        {
	        await CreateVectorDbSchemaAsync(vectorDbInfo);
	        await UpdateTemplateEmbeddingsAsync(vectorDbInfo);
        }

        /// <summary>
        /// All three members go through the same provider, which the first call creates.
        /// </summary>
        public async Task<IEnumerable<GitBookSpaceDTO>> GetGitBookSpaces()
        {
            return await GetGitBookProvider().GetAllGitBookSpaces();
        }

        public async Task<string> AskQuestionInSpace(string question, string spaceId)
        {
            return await GetGitBookProvider().GetGitBookLensAnswer(question, spaceId);
        }

        public async Task<string> AskQuestionOnAllContent(string question)
        {
            return await GetGitBookProvider().GetGitBookLensAnswerOnAllContent(question);
        }

        /// <summary>
        /// The Python server service is looked up by name on each call. If the lookup does not
        /// yield a PythonServerService, the null-conditional call gives null instead of a request.
        /// </summary>
        public Task<string> CrawlWebsite(CrawlWebsiteRequest crawlWebsiteRequest, CancellationToken cancellationToken)
        {
            var pythonApiService = _aiEndpointService.GetService("PythonServer") as PythonServerService;
            return AsyncHelpers.Run(() => pythonApiService?.CrawlWebsiteAsync(crawlWebsiteRequest, cancellationToken));
        }

        public Task<string> SplitText(SplitTextRequest splitTextRequest, CancellationToken cancellationToken,
            Dictionary<string, string> headers = null)
        {
            var pythonApiService = _aiEndpointService.GetService("PythonServer") as PythonServerService;
            return AsyncHelpers.Run(() =>
                pythonApiService?.SplitTextAsync(splitTextRequest, cancellationToken, headers));
        }

        public Task<string> CheckPdfType(CheckPDFTypeRequest textConverterRequest,
            Dictionary<string, string> headers = null)
        {
            var pythonApiService = _aiEndpointService.GetService("PythonServer") as PythonServerService;
            return Task.Run(() => pythonApiService?.CheckPdfType(textConverterRequest, headers));
        }

        /// <summary>
        /// The service response is parsed as JSON, and text.extracted_text is returned. For
        /// example, {"text":{"extracted_text":"abc"}} returns "abc". If that key is missing, an
        /// exception is thrown. A null response makes JObject.Parse throw before the check is
        /// reached.
        /// </summary>
        public async Task<string> CreatePdfUsingAnnotationsAsync(TextToPdfRequest request,
            CancellationToken cancellationToken)
        {
            var pythonApiService = _aiEndpointService.GetService("PythonServer") as PythonServerService;
            var pdfTextResponse =
                await Task.Run(() => pythonApiService?.CreatePdfUsingAnnotationsAsync(request, cancellationToken));
            var extractedText = JObject.Parse(pdfTextResponse)["text"]?["extracted_text"]?.ToString();
            if (extractedText == null)
                throw new Exception("'extracted_text' not found.");
            return extractedText;
        }

        public async Task SavePagesAsImages(ModelConverterRequestBase request, CancellationToken cancellationToken)
        {
            var pythonApiService = _aiEndpointService.GetService("PythonServer") as PythonServerService;
            await Task.Run(() => pythonApiService?.SavePagesAsImages(request, cancellationToken));
        }

        public async Task<string> ExtractTextFromOCRedPdf(PDFToExeRequest request, CancellationToken cancellationToken)
        {
            var pythonApiService = _aiEndpointService.GetService("PythonServer") as PythonServerService;
            return await Task.Run(() => pythonApiService?.ExtractTextFromOCRedPdf(request, cancellationToken));
        }

        public Task<string> FileToText(FileConverterRequest textConverterRequest, CancellationToken cancellationToken,
            Dictionary<string, string> headers = null)
        {
            var pythonApiService = _aiEndpointService.GetService("PythonServer") as PythonServerService;
            return Task.Run(() => pythonApiService?.FileToTextAsync(textConverterRequest, cancellationToken, headers));
        }

        /// <summary>
        /// The features API service is resolved under "FeaturesApi" and takes the endpoint and
        /// content unchanged.
        /// </summary>
        public async Task<string> PerformGoogleOCRApiCall(string endpoint, StringContent content,
            CancellationToken cancellationToken)
        {
            var featuresApiService = _aiEndpointService.GetService("FeaturesApi") as AIFeaturesApiService;
            return await Task.Run(() => featuresApiService?.PerformGoogleOCRApiCall(endpoint, content, cancellationToken));
        }

        /// <summary>
        /// A new session id is made on every call and saved under the current user's name. The task
        /// returned has already completed.
        /// </summary>
        public Task<Response<AiSessionInfo>> CreateNewPromptAgentChat(string agentName, Guid clientId)
        {
            var factory = new AiSessionFactoryServer(Host);
            AiSessionInfo chat = factory.CreateAndSaveNewSession(Guid.NewGuid(), UserInfo.CurrentUser.UserName, agentName, clientId);
            return Task.FromResult(new Response<AiSessionInfo>
            {
                Result = chat
            });
        }

        /// <summary>
        /// The template arrives as XML and is converted to an AiTemplate before the test session is
        /// created.
        /// </summary>
        public Task<Response<AiSessionInfo>> CreateNewPromptAgentTestChat(string templateString, Guid clientId)
        {
	        var aiTemplate = XmlConverter.XmlToClassObject<AiTemplate>(templateString);
            var factory = new AiSessionFactoryServer(Host);
            AiSessionInfo chat = factory.CreateAndSaveNewTestSession(Guid.NewGuid(), UserInfo.CurrentUser.UserName, aiTemplate, clientId);
            return Task.FromResult(new Response<AiSessionInfo>
            {
                Result = chat
            });
        }

        public async Task<Response<ChatDTO>> CreateNewDeployedAgentChat(string artifactPath, Guid clientId)
        {
            return await _chatManager.CreateNewDeployedAgentChat(artifactPath, clientId);
        }

        public async Task<Response<ChatDTO>> CreateDefaultAgentChat(string agentName, Guid clientId)
        {
            return await _chatManager.CreateDefaultAgentChat(agentName, clientId);
        }

        public async Task<Response<IEnumerable<DefaultAgentDTO>>> GetDefaultAgents()
        {
            return await _chatManager.GetDefaultAgents();
        }

        /// <summary>
        /// Only the agent path and the project path of the request are passed on.
        /// </summary>
        public async Task<Response<string>> AddBuiltInAgent(DefaultAgentAddDTO addDTO)
        {
            return await _chatManager.AddBuiltInAgent(addDTO.AgentPath, addDTO.ProjectPath);
        }

        public async Task<Response<bool>> DefaultAgentExists(DefaultAgentAddDTO addDTO)
        {
            return await _chatManager.DefaultAgentExists(addDTO.AgentPath , addDTO.ProjectPath);
        }

        public async Task<Response<ChatDTO>> CreateNewChatWithSessionId(Guid sessionId)
        {
            // The chat is created for the current user's name, not a user supplied by the caller.
            return await _chatManager.CreateChat(sessionId, UserInfo.CurrentUser.UserName);
        }

        public async Task<Response> EndChatWithSessionId(Guid sessionId)
        {
            return await _chatManager.EndChatWithSessionIdAsync(sessionId);
        }

        public async Task<Response<IEnumerable<ChatDTO>>> GetChatsByUserId(string userId)
        {
            return await _chatManager.GetChatsByUserIdAsync(userId);
        }

        public async Task<Response<ChatDTO>> GetChatByChatId(Guid chatId)
        {
            return await _chatManager.GetChatByIdAsync(chatId);
        }

        public async Task<Response<ChatDTO>> GetChatBySessionId(Guid sessionId)
        {
            return await _chatManager.GetChatBySessionIdAsync(sessionId);
        }

        public async Task<Response<ChatDTO>> UpdateChatTitle(ChatTitleDTO chatTitleDTO)
        {
            return await _chatManager.UpdateChatTitleAsync(chatTitleDTO);
        }

        public async Task<Response<string>> GetAiGeneratedTitle(string message)
        {
            return await _chatManager.GetAiGeneratedTitleAsync(message);
        }

        public async Task<Response<AiSessionInfoDTO>> GetAiSessionInfoBySessionId(Guid sessionId)
        {
            return await _chatManager.GetAiSessionInfoBySessionIdAsync(sessionId);
        }

        /// <summary>
        /// Returns true whenever the delete completes without throwing.
        /// </summary>
        public async Task<bool> DeleteChat(Guid chatId)
        {
            await _chatManager.DeleteChatAsync(chatId);
            return true;
        }

        public Task RefreshPythonEnvironmentAsync()
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// The token is only given to Task.Run. It can stop the task from starting, but it does not
        /// stop a syntax check that has already begun.
        /// </summary>
        public Task<string> VerifyPythonCodeAsync(PythonRunSettings settings, CancellationTokenSource cancellationTokenSource)
        {
            return Task.Run(() => PythonCodeHelpers.VerifyPythonSyntax(settings), cancellationTokenSource.Token);
        }

        public Task<object> RunPythonCodeAsync(PythonRunSettings settings, CancellationTokenSource cancellationTokenSource)
        {
            // The code runs against the tenant host. As with verification, the token affects only
            // whether the task starts.
            return Task.Run(() => PythonCodeHelpers.ExecutePythonCode(settings, Host), cancellationTokenSource.Token);
        }
        
        public string VerifyPythonCode(PythonRunSettings settings)
        {
            return PythonCodeHelpers.VerifyPythonSyntax(settings);
        }

        public object RunPythonCode(PythonRunSettings settings)
        {
	        return PythonCodeHelpers.ExecutePythonCode(settings, Host);
        }
        
        public async Task<FunctionDefinition[]> GetLlmFunctionsAsync()
        {
            return (await Host.GetLlmMFunctionDefinitionsAsync());
        }

        public async Task<object> GetDeployedAiTemplate(string catalogPath)
        {
	        return await Host.GetDeployedAiTemplate(catalogPath);
        }

        /// <summary>
        /// The helper agent members run the service call through AsyncHelpers.Start and await it.
        /// </summary>
        public async Task<Response<bool>> AddHelperAgentAsync(string serializedTemplate)
        {
            return await AsyncHelpers.Start(() => _helperAgentService.AddHelperAgent(serializedTemplate));
        }

        public async Task<byte[]> DownloadHelperAgentDbAsync()
        {
            // A null download result becomes an empty byte array.
            return await AsyncHelpers.Start(() => _helperAgentService.DownloadHelperAgentDb()?.bytes ?? []);
        }

        public async Task<Response<bool>> DeleteHelperAgentAsync(string agentName)
        {
            return await AsyncHelpers.Start(() => _helperAgentService.DeleteHelperAgent(agentName));
        }

        /// <summary>
        /// A connectivity check here is the same as a server health check.
        /// </summary>
        public override void CheckConnectivity()
        {
            CheckServerHealth();
        }

        public async Task<Response<IEnumerable<TemplateCategoryModel>>> GetAllCatalogAiTemplates()
        {
            // Catalog templates and tools come from the landlord's project catalog through
            // ProjectCatalogHelper.
            return await ProjectCatalogHelper.GetAsync<Response<IEnumerable<TemplateCategoryModel>>>(UriTemplates.BuildUri("GetAllCatalogs"));
        }

        public async Task<Response<IEnumerable<TemplateCategoryModel>>> GetAllCatalogAiTools()
        {
            return await ProjectCatalogHelper.GetAsync<Response<IEnumerable<TemplateCategoryModel>>>(UriTemplates.BuildUri("GetAllTools"));
        }

        public async Task<Response<TemplateModel>> GetToolByArtifactPath(string artifactPath)
        {
            // The artifact path goes in as a named URL parameter instead of being written into the
            // path.
            var urlParams = new Dictionary<string, object> { { "artifactPath", artifactPath } };
            return await ProjectCatalogHelper.GetAsync<Response<TemplateModel>>(UriTemplates.BuildUri("GetToolByArtifactPath"), urlParams);
        }

        public async Task<string> GenerateRevisedPrompt(GenerateRevisedPromptModel generateRevisedPromptModel)
        {
            return await _llmClientServiceHelper.GenerateRevisedPrompt(generateRevisedPromptModel);
        }

        public async Task<string> GeneratePrompt(GeneratePromptModel generatePromptModel)
        {
            return await _llmClientServiceHelper.GeneratePrompt(generatePromptModel);
        }

        /// <summary>
        /// Loads the settings without touching the cache. The ClusterSettings property and the save
        /// methods handle the cache.
        /// </summary>
        public ClusterSettings LoadClusterSettings()
        {
	        return ServerResponseHandlers.Run(() => Admin.LoadClusterSettings());
        }

        public GeneralConfigurations LoadGeneralConfigurations()
        {
	        return ServerResponseHandlers.Run(() => Admin.LoadGeneralConfigurations());
        }

        public ServerProfile[] GetServerProfiles()
        {
	        return ServerResponseHandlers.Run(() => Admin.GetServerProfiles());
        }

        public ServerProfile LoadServerProfile(string name)
        {
	        return ServerResponseHandlers.Run(() => Admin.LoadServerProfile(name));
        }

        public Deployment LoadDeployment(string name)
        {
	        return ServerResponseHandlers.Run(() => Admin.LoadDeployment(name));
        }

        public Deployment LoadDeploymentByPrefix(string prefix)
        {
	        return ServerResponseHandlers.Run(() => Admin.LoadDeploymentByPrefix(prefix));
        }

        public Deployment[] LoadDeployments()
        {
	        return ServerResponseHandlers.Run(() => Admin.LoadDeployments());
        }

        public void SaveDeployment(Deployment deployment)
        {
	        ServerResponseHandlers.Run(() => Admin.SaveDeployment(deployment, new UserInfo(true)));
        }

        public IEnumerable<string> LoadDeploymentVersions(string namespaceName)
        {
	        return Server.LoadDeploymentVersions(namespaceName);
        }

        public void SaveDeploymentVersion(DeploymentVersion[] deploymentVersion)
        {
	        Server.SaveDeploymentVersion(deploymentVersion);
        }

        public IEnumerable<DeploymentVersion> LoadAllCatalogVersions()
        {
	        return Server.LoadAllCatalogVersions();
        }

        public VirtualDataModelInfo LoadVirtualDataModelInfo(string name)
        {
	        return ServerResponseHandlers.Run(() => Admin.LoadVirtualDataModelInfo(name));
        }

        public VirtualDataModelInfo[] LoadVirtualDataModelInfos()
        {
	        return ServerResponseHandlers.Run(() => Admin.LoadVirtualDataModelInfos(new UserInfo(true)));
        }

        public EntityCacheInfoDetailed GetCacheInfoDetailed(string databaseName, string entityName)
        {
	        return ServerResponseHandlers.Run(() => Admin.GetEntityCacheInfoDetailed(databaseName, entityName));
        }

        public VirtualDbInfo GetVirtualDatabaseInfo(string databaseName)
        {
	        return ServerResponseHandlers.Run(() => Admin.GetVirtualDatabaseInfo(databaseName));
        }

        public long CreateNewTraceSession(TraceSession traceSession)
        {
	        return ServerResponseHandlers.Run(() => Admin.CreateNewTraceSession(traceSession));
        }

        public void WriteTrace(TraceItem traceItem)
        {
	        ServerResponseHandlers.Run(() => Admin.WriteTrace(traceItem));
        }

        public int GetCountOfTablesInDatabase(DatabaseInfo dbInfo)
        {
	        return ServerResponseHandlers.Run(() => Admin.GetCountOfTablesInDb(dbInfo));
        }

        /// <summary>
        /// Goes to the server's vector database count and runs synchronously.
        /// </summary>
        public int GetCountOfVectorTablesInDatabaseAsync(DatabaseInfo dbInfo)
        {
	        return Server.GetCountOfTablesInVectorDb(dbInfo);
        }

        public AccessToken[] GetAccessTokens(string userId)
        {
	        return ServerResponseHandlers.Run(() => Admin.GetAccessTokens(userId));
        }

        public AccessToken GetAccessToken(long id)
        {
	        // Reads a single token from the server's Auth part, while the other access token
	        // members use Admin.
	        return ServerResponseHandlers.Run(() => Server.Auth.GetAccessToken(id));
        }

        public long SaveAccessToken(AccessToken accessToken)
        {
	        return ServerResponseHandlers.Run(() => Admin.SaveAccessToken(accessToken));
        }

        public void DeleteAccessToken(long accessTokenId)
        {
	        ServerResponseHandlers.Run(() => Admin.DeleteAccessToken(accessTokenId));
        }

        /// <summary>
        /// Like the REST client, this asks the given service for a token with its own helper, not
        /// through this client.
        /// </summary>
        public AuthModel GetAccessToken(LoginModel info, string serviceUri, int port)
        {
	        // A new helper and a new set of connection properties are built for each call. They
	        // use web authentication against "api/account" at the given URI and port.
	        var helper = new FSRestHelper(serviceUri, port);
	        var proxy = new CPServerConnectionProperties(new WebAuthentication(), serviceUri, port, "api/account");
	        return helper.Post<AuthModel, LoginModel>(UriTemplates.BuildUri("Login"), proxy, info);
        }

        public TestflowGenerationResponse GenerateTestFlow(Endpoint endpoint, bool createSharedConnection)
        {
	        return ServerResponseHandlers.Run(() => Server.GenerateTestFlow(endpoint, createSharedConnection));
        }

        /// <summary>
        /// Test case jobs go to Server.StartTestCaseJob instead of the job manager, after the same
        /// cast and CheckLocalServer step as StartJob.
        /// </summary>
        public long StartTestCaseJob(IJob job)
        {
	        var jobInstance = (Job) job;
	        CheckLocalServer(jobInstance);
	        return ServerResponseHandlers.RunAndReturn(
		        (job1, userInfo) => Server.StartTestCaseJob(job1, userInfo), jobInstance, job.UserInfo);
        }

        /// <summary>
        /// The scheduled job is read from the server's scheduler and started as a new job, with
        /// the scheduled job's user when it has one.
        /// </summary>
        public long StartScheduledJob(long scheduledJobId)
        {
	        // The job is built from the scheduled job and the tenant host. CheckLocalServer runs
	        // before the job is started.
	        var job = new Job(GetScheduledJob(scheduledJobId), Host);
	        CheckLocalServer(job);
	        return ServerResponseHandlers.RunAndReturn(
		        (job1, userInfo) => Server.JobManager.StartJob(job1, userInfo), job, job.UserInfo ?? new UserInfo(true));
        }

        public bool RegisterOnline(LicenseKeyRegistrationModel registrationModel)
        {
	        return ServerResponseHandlers.Run(() => Server.ActivateServerWithLogin(registrationModel));
        }

        /// <summary>
        /// Counts this month's LLM interaction rows, blocking on the query, and checks that count
        /// against the licence's monthly limit. For example, with 120 rows a limit of 120 gives
        /// true and a limit of 100 gives false. With no licence manager, the lifted comparison with
        /// null gives false.
        /// </summary>
        public bool CanMakeLlmCalls()
        {
	        var numRows = new LlmInteractionService(Server).GetTotalNoOfRowsThisMonth().Result;
	        return numRows <= Server.LicenseManager?.AiTokenLimitPerMonth;
        }

        /// <summary>
        /// Reads certificateSettings.json from beside the executing assembly. Only the file name
        /// and the password change: the password is stored in the form returned by
        /// EncryptedString's E member. The whole object is then written back, so its other fields
        /// keep their values.
        /// </summary>
        public void SetCertificateSetting(Core.CertificateSettings certificateSettings)
        {
	        var pathToCertificateFile = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "certificateSettings.json");
	        var certificate = JsonConvert.DeserializeObject<Core.CertificateSettings>(FilePath.ReadAllText(pathToCertificateFile));

	        certificate.fileName = certificateSettings.fileName;
	        certificate.password = new EncryptedString { Value = certificateSettings.password }.E;

	        FilePath.WriteAllText(pathToCertificateFile, JsonConvert.SerializeObject(certificate));
        }

        public ClientCertificate GetClientCertificate(string domain)
        {
	        // A domain with no entry leaves certificate at its default, so the method returns
	        // null.
	        Server.ClientCertificates.TryGetValue(domain, out var certificate);
	        return certificate;
        }

        /// <summary>
        /// Each dashboard filter member builds a new where-clause generator over a single-host
        /// provider for the tenant host.
        /// </summary>
        public string GenerateQueryFromAdvancedFilterParams(Dictionary<string, string> filterObj)
        {
	        return ServerResponseHandlers.Run(() => new DashboardFilterWhereClause(new SingleHostProvider(Host)).GenerateWhereClause(filterObj));
        }

        public string GenerateQueryFromDate(DateFromTo fromTo)
        {
	        return ServerResponseHandlers.Run(() => new DashboardFilterWhereClause(new SingleHostProvider(Host)).GenerateDateQuery(fromTo));
        }

        public IEnumerable<string> GetIPAddressFromRequest()
        {
	        return new DashboardFilterWhereClause(new SingleHostProvider(Host)).GetIpAddresses();
        }

        public string GetSqlForNaturalLanguage(NaturalLanguageSqlContext naturalLanguageSqlContext)
        {
	        // Blocks on the AI command's task. GetOLTPScript does the same.
	        return _aiCommands.GenerateSqlWithNaturalLanguage(naturalLanguageSqlContext).Result;
        }

        public string GetOLTPScript(string industry, int tables, string provider)
        {
	        return _aiCommands.GenerateOLTPScript(industry, tables, provider).Result;
        }

        public AIPromptInfo GetAiPrompt(string promptName)
        {
	        return aiPromptInfoManager.GetPromptByName(promptName);
        }

        public void UpdateAiPrompt(AIPromptInfo aiPrompt)
        {
	        aiPromptInfoManager.UpdateAiPrompt(aiPrompt);
        }

        public void DeleteArtifactByPath(string path)
        {
	        // The artifact provider receives a null user name. Update and deploy-to-landlord below
	        // do the same.
	        _resourceCatalogArtifactProvider.DeleteCatalogArtifactByPath(null, path);
        }

        public void UpdateArtifact(ResourceCatalogArtifactUpdateModel model)
        {
	        _resourceCatalogArtifactProvider.UpdateCatalogArtifact(null, model);
        }

        public void DeployArtifactToLandlord(Guid catalogId, bool isToolDeployment)
        {
	        _resourceCatalogArtifactProvider.DeployArtifactToLandlord(null, catalogId, isToolDeployment);
        }

        /// <summary>
        /// The in-process client reads its catalog through the null provider, which holds no
        /// artifacts, so there is nothing to store.
        /// </summary>
        public void SaveArtifacts(ICollection<string> filePaths, long deploymentId)
        {
        }

        #region Users and client applications

        /// <summary>
        /// Activation counts against the licence's client limit, as on the integration server.
        /// </summary>
        public void ActivateUser(User user)
        {
	        // The licence check comes before any change. A refused activation throws with the
	        // localized message and leaves the user untouched.
	        if (!Server.LimitAllows())
	        {
		        throw new ServerException(Selmerel.Localization.Localizable.Messages.MaxClientActivationError.Text);
	        }

	        user.IsLockedOut = false;
	        user.UpdateDtTm = DateTime.UtcNow;
	        SaveUser(user);
        }

        public void DeactivateUser(User user)
        {
	        // Deactivation does no limit check. It locks the account, removes the login from the
	        // licence manager, then saves the user.
	        user.IsLockedOut = true;
	        user.UpdateDtTm = DateTime.UtcNow;
	        Server.LicenseManager.RemoveLogin(user.UserName);
	        SaveUser(user);
        }

        /// <summary>
        /// Client user lookups and changes go to the server's Auth part.
        /// </summary>
        public User GetClientUser(string emailAddress)
        {
	        return Server.Auth.GetUserByEmail(emailAddress);
        }

        public void UpdateClientUser(User user)
        {
	        Server.Auth.UpdateClientUser(user);
        }

        public bool InviteUserThroughEmail(EmailModel emailModel)
        {
	        return Server.Auth.InviteUserThroughEmail(emailModel);
        }

        public void DeleteAPIProduct(long id)
        {
	        Server.Auth.DeleteAPIProduct(id);
        }

        public List<ClientRolesPermission> GetAllClientRolesPermissions()
        {
	        return Server.Auth.GetAllClientRolePermissions();
        }

        public void DeleteRequestPermission(long Id)
        {
	        Server.Auth.DeleteRequestPermission(Id);
        }

        #endregion

        #region Accounts

        /// <summary>
        /// The in-process server holds no accounts: registration and login go to the landlord
        /// service, like the other tenant and user lookups of this client.
        /// </summary>
        public bool RegisterUser(RegisterModel info)
        {
	        // Lorlavia users post to "Register". Windows and Azure users post to
	        // "RegisterActiveDirectoryUser". Any other provider throws NotImplementedException.
	        switch (info.UserAuthenticationProvider)
	        {
		        case UserAuthenticationProvider.Lorlavia:
			        return MultitenancyHelper.Post(UriTemplates.BuildUri("Register"), info);

		        case UserAuthenticationProvider.WindowsAuthentication:
		        case UserAuthenticationProvider.AzureAuthentication:
			        return MultitenancyHelper.Post(UriTemplates.BuildUri("RegisterActiveDirectoryUser"), info);

		        default: throw new NotImplementedException();
	        }
        }

        public bool RegisterClientUser(RegisterClientModel info)
        {
	        // Client registration always posts to "RegisterClient", whatever the provider.
	        return MultitenancyHelper.Post(UriTemplates.BuildUri("RegisterClient"), info);
        }

        public AuthModel LoginUser(LoginModel info)
        {
	        // Logs out first, so nothing from a previous login remains in the context. Unlike the
	        // Active Directory login, this method does not call LoadPermissions.
	        LogoutUser();
	        return MultitenancyHelper.Post<AuthModel, LoginModel>(UriTemplates.BuildUri("Login"), info);
        }

        /// <summary>
        /// A login whose account uses another provider than the one chosen is rejected, even when
        /// the credentials were accepted.
        /// </summary>
        public AuthModel LoginActiveDirectoryUser(LoginModel info, UserAuthenticationProvider provider)
        {
	        LogoutUser();

	        var authModel = MultitenancyHelper.Post<AuthModel, LoginModel>(UriTemplates.BuildUri("LoginActiveDirectoryUser"), info);

	        // The provider is checked after the landlord service accepted the login, so a mismatch
	        // throws here even though a token was already issued.
	        if (authModel.UserAuthenticationProvider != provider)
	        {
		        throw new CPException(Selmerel.Localization.Localizable.Messages.LoginFailedNoUserExist.Text);
	        }

	        // The token is stored before LoadPermissions, which saves it again along with the rest
	        // of the user details.
	        JaldaLinContext.UserAccess.AuthToken = authModel.AuthToken;

	        return LoadPermissions(authModel);
        }

        /// <summary>
        /// Fills the application context from an auth result and returns that result unchanged;
        /// the command permissions load in the background.
        /// </summary>
        public AuthModel LoadPermissions(AuthModel result)
        {
	        // The organization is looked up only when the result carries an id. Guid.Parse throws
	        // FormatException when that id is not a GUID.
	        Organization organization = null;
	        if (result.OrganizationId != null)
	        {
		        var orgGuid = Guid.Parse(result.OrganizationId);
		        organization = JaldaLinContext.MultiTenantServer.GetOrganization(orgGuid);
	        }

	        JaldaLinContext.UserAccess.SaveUserInfoToContext(result.AuthToken, result.UserName, result.Email, organization, result.IsSuperUser);

	        // Command permissions load only when the client has a current server. The load is
	        // started and not awaited, so this method returns before it ends.
	        if (JaldaLinContext.Client.Servers?.Current != null)
	        {
		        Func<Task> loadPermissions = async () => { await JaldaLinContext.UserAccess.LoadCommandPermissions(); };
		        AsyncHelpers.Start(loadPermissions, default(CancellationToken));
	        }

	        return result;
        }

        public IEnumerable<string> GetAllUsersInActiveDirectory(UserAuthenticationProvider provider)
        {
	        return MultitenancyHelper.Get<IEnumerable<string>>(
		        UriTemplates.BuildUri("GetAllUsersInActiveDirectory/{provider}", provider));
        }

        public string GenerateAccessToken(GenerateAccessTokenModel model)
        {
	        return MultitenancyHelper.Post<string, GenerateAccessTokenModel>(UriTemplates.BuildUri("GenerateAccessToken"), model);
        }

        /// <summary>
        /// The password and email members below are those of the current tenant's user: they hand
        /// on to the tenant user management calls of the landlord service.
        /// </summary>
        public bool ChangePassword(ChangePasswordModel info)
        {
	        // Blocks on the async call, so a failure comes out of Wait as an AggregateException.
	        // Once the call completes, the method returns true. The members below follow the same
	        // pattern.
	        ChangeOnPremUserPasswordAsync(info, TenantContext.TenantName, UserInfo.CurrentUser.UserName).Wait();
	        return true;
        }

        public bool ResetUserPassword(ResetPasswordModel model)
        {
	        ResetPasswordAsync(model, TenantContext.TenantName).Wait();
	        return true;
        }

        public void SendPasswordResetTokenEmail(ForgotPasswordModel model)
        {
	        ForgotPasswordAsync(model, TenantContext.TenantName).Wait();
        }

        public bool VerifyPasswordResetToken(UserTokenVerificationModel model)
        {
	        // Token and email-change verification pass no tenant name, unlike the other calls
	        // here.
	        VerifyPasswordResetTokenAsync(model).Wait();
	        return true;
        }

        public void SendChangeEmailTokenEmail(ChangeEmailTokenRequestModel model)
        {
	        SendEmailChangeOTPAsync(model, TenantContext.TenantName).Wait();
        }

        public bool VerifyChangeEmailToken(UserTokenVerificationChangeEmailModel model)
        {
	        VerifyEmailChangeOTPAsync(model).Wait();
	        return true;
        }

        public bool ChangeUserEmail(ChangeEmailModel model)
        {
	        ChangeEmailAsync(model, TenantContext.TenantName).Wait();
	        return true;
        }

        #endregion

        #region Multi Tenancy

        public MultitenantConfig GetMultiTenantConfig()
        {
	        // Reads and writes the landlord's multi-tenant config at the same "MultiTenantConfig"
	        // path.
	        return MultitenancyHelper.Get<MultitenantConfig>(UriTemplates.BuildUri("MultiTenantConfig"));
        }

        public void SetMultiTenantConfig(MultitenantConfig multiTenantConfig)
        {
	        MultitenancyHelper.Post(UriTemplates.BuildUri("MultiTenantConfig"), multiTenantConfig);
        }

        public async Task DeleteTenantInfoAsync(string tenantId, bool deleteDatabase)
        {
	        // The tenant id fills the {name} segment, and the flag fills {deleteDb}.
	        await MultitenancyHelper.DeleteAsync(UriTemplates.BuildUri("DeleteTenantInfo/{name}/{deleteDb}", tenantId, deleteDatabase));
        }

        public TenantInfoDTO[] LoadTenants(TenantInfoFilter filter)
        {
	        return MultitenancyHelper.Post<TenantInfoDTO[], TenantInfoFilter>(UriTemplates.BuildUri("AllTenants"), filter);
        }

        public void CreateOrganization(Organization organizationInfo)
        {
	        MultitenancyHelper.Post(UriTemplates.BuildUri("Organization"), organizationInfo);
        }

        public Organization GetOrganization(Guid id)
        {
	        // The organization id is written into the query as its default string form, escaped.
	        return MultitenancyHelper.Get<Organization>($"{"Organization"}?id={Uri.EscapeDataString(id.ToString())}");
        }

        public Task<ServerVersionResponse> GetServerVersionAsync()
        {
	        return MultitenancyHelper.GetAsync<ServerVersionResponse>(UriTemplates.BuildUri("Version"));
        }

        public IEnumerable<ServiceInfo> GetAllWorkers()
        {
	        return MultitenancyHelper.Get<IEnumerable<ServiceInfo>>(UriTemplates.BuildUri("GetAllWorkers"));
        }

        public async Task<User> RegisterOnPremUserAsync(User user, string tenantName)
        {
	        // Each on-prem user call escapes the tenant name into the query and sends the user as
	        // the body.
	        return await CloudUserHelpers.PostAsync<User, User>($"addUser?tenantName={Uri.EscapeDataString(tenantName)}", user);
        }

        public async Task<User> UpdateOnPremUserAsync(User user, string tenantName)
        {
	        return await CloudUserHelpers.PutAsync<User, User>($"updateUser?tenantName={Uri.EscapeDataString(tenantName)}", user);
        }

        public async Task DeleteOnPremUserAsync(User user, string tenantName)
        {
	        // Deletion is a POST to "deleteUser", not an HTTP DELETE.
	        await CloudUserHelpers.PostAsync<User>($"deleteUser?tenantName={Uri.EscapeDataString(tenantName)}", user);
        }

        public async Task ChangeOnPremUserPasswordAsync(ChangePasswordModel model, string tenantName, string usernameOrEmail)
        {
	        await CloudUserHelpers.PostAsync<ChangePasswordModel>(
		        $"changePassword?tenantName={Uri.EscapeDataString(tenantName)}&usernameOrEmail={Uri.EscapeDataString(usernameOrEmail)}", model);
        }

        public async Task SendEmailChangeOTPAsync(ChangeEmailTokenRequestModel model, string tenantName)
        {
	        await CloudUserHelpers.PostAsync<ChangeEmailTokenRequestModel>($"sendEmailChangeOtp?tenantName={Uri.EscapeDataString(tenantName)}", model);
        }

        public async Task VerifyEmailChangeOTPAsync(UserTokenVerificationChangeEmailModel model)
        {
	        // The verification step carries no tenant name. Only the model identifies what is
	        // being verified.
	        await CloudUserHelpers.PostAsync<UserTokenVerificationChangeEmailModel>("verifyEmailChangeOTP", model);
        }

        public async Task ChangeEmailAsync(ChangeEmailModel model, string tenantName)
        {
	        await CloudUserHelpers.PostAsync<ChangeEmailModel>($"changeEmail?tenantName={Uri.EscapeDataString(tenantName)}", model);
        }

        public async Task ForgotPasswordAsync(ForgotPasswordModel model, string tenantName)
        {
	        await CloudUserHelpers.PostAsync<ForgotPasswordModel>($"forgotPassword?tenantName={Uri.EscapeDataString(tenantName)}", model);
        }

        public async Task VerifyPasswordResetTokenAsync(UserTokenVerificationModel model)
        {
	        await CloudUserHelpers.PostAsync<UserTokenVerificationModel>("verifyForgotPasswordToken", model);
        }

        public async Task ResetPasswordAsync(ResetPasswordModel model, string tenantName)
        {
	        await CloudUserHelpers.PostAsync<ResetPasswordModel>($"resetPassword?tenantName={Uri.EscapeDataString(tenantName)}", model);
        }

        #endregion
    }
}
